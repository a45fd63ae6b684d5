using System;
using System.Collections.Generic;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests;
using Rol = TORVAVOPlayerManager.PlayerRol;

/// <summary>The UI colours, and the UI helpers and props, on the scenes Host builds.</summary>
public class UiTests
{
    [Fact]
    public void UI_colours()
    {
        ColorManager.customColors = null;
        Play.Boot();
        Play.Do("wait 0.1");
        var palette = ColorManager.customColors;
        var button = Get<Button>("Canvas/Login/LogInButton");
        Graphic panel = Get<Image>("Canvas/Login"), text = Get<TMP_Text>("Canvas/Login/UserCode/Text");
        Play.Do("color Canvas/Login/LogInButton");
        Assert.StartsWith($"Canvas/Login/LogInButton: {Color.white} (normal {palette[1]}, highlighted {palette[6]}, pressed {palette[7]})", Play.Screen);
        Assert.Equal((palette[0], palette[4]), (panel.color, text.color));

        // The page hands each role its index; a repaint applies it.
        Get<ColoredContentPage>("Canvas/Login").SetElementsColor(5, 3, 0, 0, 2);
        Assert.Equal(palette[0], panel.color);
        ColoredGraphicUI.UpdateColorFromPalette();
        Assert.Equal((palette[3], palette[2]), (panel.color, text.color));

        // The editor's list replaces the palette as it wakes; a loaded palette replaces it and repaints.
        var list = new List<Color> { Color.white, Color.red, Color.green, Color.blue, Color.gray, Color.cyan, Color.yellow, Color.green };
        Engine.Build(() => B.Add<ColorManagerEditor>("Colors", null, e => e.colorList = list));
        Assert.Same(list, ColorManager.customColors);
        ColoredButtonUI.UpdateColorFromPalette();
        Assert.Equal(Color.red, button.colors.normalColor);
        Assert.Same(Resources.Load<ColorPalette>("ColorPalette").colors, ColorManager.customColors);
        Assert.Equal((palette[1], palette[2]), (button.colors.normalColor, text.color));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UI_helpers()
    {
        Play.Boot();
        Assert.True(Get<TMP_InputField>("Canvas/Login/UserCode").isFocused);
        using (var portal = Play.Portal())
        {
            Play.Do("type Canvas/Login/UserCode ENF001", "click Canvas/Login/LogInButton");
            Play.Until(() => Active("Canvas/ConnectionOptions"));
            portal.Kill();
        }
        // The private toggle's icon follows it; the lobby name opens blank again.
        Play.Do("click Canvas/ConnectionOptions/StartHostingButton", "type Canvas/StartHosting/LobbyName Sala", "click Canvas/StartHosting/Private");
        Assert.True(Active("Canvas/StartHosting/Private/On"));
        Play.Do("click Canvas/StartHosting/Private", "click Canvas/StartHosting/BackButton", "click Canvas/ConnectionOptions/StartHostingButton");
        Assert.False(Active("Canvas/StartHosting/Private/On"));
        Assert.DoesNotContain("LobbyName/Text: Sala", Play.Screen);

        // The confirmation pop-up fades in.
        Commands.SettleSeconds = 0;
        Play.Do("click Canvas/ExitButton");
        Assert.DoesNotContain("ConfirmationPanel(Clone)/ConfirmButton", Play.Screen);
        Play.Do("wait 1");
        Commands.SettleSeconds = 0.5f;
        Assert.True(Play.Shows("ConfirmationPanel(Clone)/ConfirmButton/Text: OK"));
        var anim = Get<AnimateOnEnable>("Canvas/ConfirmationPanel(Clone)");
        var group = anim.GetComponent<CanvasGroup>();
        Assert.Equal((1f, Vector2.one), (group.alpha, (Vector2)anim.transform.localScale));

        // Hidden, it fades out and goes; hidden during its delay, it stays hidden.
        anim.setInactiveOnHide = true;
        anim.Hide();
        Play.Do("wait 2");
        Assert.False(anim.gameObject.activeSelf);
        anim.setInactiveOnHide = false;
        anim.onEnableDelay = 0.5f;
        anim.gameObject.SetActive(true);
        anim.Hide();
        Play.Do("wait 2");
        Assert.Equal(0f, group.alpha);

        // The search filter offers search with text, refresh when blank (spaces too).
        Play.Do("click Canvas/StartHosting/BackButton", "click Canvas/ConnectionOptions/SearchLobbiesButton");
        const string filter = "Canvas/SearchLobbies/Filter/";
        Assert.True(Active(filter + "RefreshButton") && !Active(filter + "SearchButton"));
        Play.Do("type " + filter + "Field Sala");
        Assert.True(Active(filter + "SearchButton") && !Active(filter + "RefreshButton"));
        Get<TMP_InputField>(filter + "Field").text = "  ";
        Assert.False(Active(filter + "SearchButton"));
    }

    [Fact]
    public void Props_and_the_vital_signs_form()
    {
        Offline(Rol.Nurse, exercise: 1);
        // The pulse oximeter starts on, its display too; the cuff's tube waits for the cuff.
        Assert.True(Active("Patient/Hombre/Dedo/PulsiOximetro/Canvas"));
        var rope = Get<MeshRenderer>("Monitor/CableManguito");
        Assert.False(rope.enabled);
        // The electrodes' labels stay where the electrocardiograph left them; they and the name label face the player.
        var electrode = Commands.Find("ElectrodoV1").transform;
        Assert.True(new Vector3(-1.25f, 1, 1.6f) == electrode.position);
        var cam = Camera.main.transform;
        foreach (var label in new[] { electrode, Commands.Find("PlayerNoVR(Clone)/NameLabel").transform })
            Assert.True(Vector3.Dot(label.forward, (cam.position - label.position).normalized) > 0.999f);

        ResolveUntil(6);
        Assert.True(rope.enabled);
        Assert.Contains("Electrocardiografo/Papel/Fecha: " + DateTime.Now.ToString("d"), Play.Screen);
        // Typed or slid, a vital sign's slider and its field agree.
        Play.Do("type Int9/Panel/Content/FC/Field 96", "slide Int9/Panel/Content/FR 20");
        Assert.Contains("Int9/Panel/Content/FC/Value: 96.00", Play.Screen);
        Assert.Contains("Int9/Panel/Content/FR/Field/Text: 20", Play.Screen);

        Assert.Empty(Engine.Exceptions);
    }
}
