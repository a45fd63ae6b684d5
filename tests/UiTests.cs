using System;
using System.Collections.Generic;
using Host;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static GameTests;
using static Made;
using Rol = TORVAVOPlayerManager.PlayerRol;

/// <summary>Jobs 25 (UI colours) and 26 (UI helpers and props), on the scenes Host builds.</summary>
public class UiTests
{
    static void Woken(Action build) { Scene(build); Engine.Step(); }

    [Fact]
    public void UI_colours()
    {
        ColorManager.customColors = null;
        Play.Boot();
        Play.Do("wait 0.1");
        var palette = ColorManager.customColors;
        var button = Get<Button>("Canvas/Login/LogInButton");
        Graphic panel = Get<Image>("Canvas/Login"), text = Get<TMP_Text>("Canvas/Login/UserCode/Text");
        Assert.Equal((palette[1], palette[6], palette[7]), (button.colors.normalColor, button.colors.highlightedColor, button.colors.pressedColor));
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
    public void FormSlider_and_search_filter_follow_their_fields()
    {
        FormSlider form = null; GenericSearchFilterAreaController filter = null;
        int searches = 0;
        Woken(() =>
        {
            form = B.Add<FormSlider>("Dose", null);
            form.slider = B.Slider("Slider", form.transform, 0, 10, null);
            form.slider.value = 4;
            UnityEventTools.AddPersistentListener(form.slider.onValueChanged, form.ChangeSliderValue);
            form.sliderValueInputField = B.Input("Field", form.transform);
            UnityEventTools.AddPersistentListener(form.sliderValueInputField.onEndEdit, (UnityAction<string>)form.SetSliderValue);

            filter = B.Add<GenericSearchFilterAreaController>("Filter", null);
            filter.inputField = B.Input("Field", filter.transform);
            UnityEventTools.AddPersistentListener(filter.inputField.onValueChanged, _ => filter.CheckInputField());
            filter.searchButton = B.Button("Search", filter.transform, filter.Search).gameObject;
            filter.refreshButton = B.Go("Refresh", filter.transform);
            filter.onSearch.AddListener(() => searches++);
        });
        Assert.Equal("4", form.sliderValueInputField.text);
        Play.Do("slide Dose/Slider 7");
        Assert.Equal("7", form.sliderValueInputField.text);
        Play.Do("type Dose/Field 2.5");
        Assert.Equal((2.5f, "2.5"), (form.slider.value, form.sliderValueInputField.text));
        Assert.Throws<FormatException>(() => form.SetSliderValue("abc"));

        // Refresh without text, search with it.
        Assert.False(filter.searchButton.activeSelf || !filter.refreshButton.activeSelf);
        Play.Do("type Filter/Field Ana", "click Filter/Search");
        Assert.Equal(1, searches);
        Assert.False(filter.refreshButton.activeSelf);
        filter.inputField.text = "  ";
        Assert.False(filter.searchButton.activeSelf);
    }

    [Fact]
    public void Props_follow_their_group_and_cues()
    {
        GameObject group = null, monitor = null, cable = null, cover = null, hint = null, bed = null;
        Transform label = null, electrode = null; MeshRenderer rope = null; TextMeshProUGUI date = null;
        static ComplexPropGroupController.ActiveSelefGameobject Prop(bool on, GameObject go) => new() { activeSelf = on, gameObject = go };
        Woken(() =>
        {
            monitor = B.Go("Monitor"); cable = B.Go("Cable"); cover = B.Go("Cover");
            group = B.Go("Group", null, false);
            B.Add<PropGroupController>(group, g => g.relatedProps = new[] { monitor });
            B.Add<ComplexPropGroupController>(group, g => g.relatedProps = new[] { Prop(true, cable), Prop(false, cover) });
            hint = B.Add<DeactivateOnPlay>("Hint", null).gameObject;
            var room = B.Go("Room", null, new Vector3(5, 0, 0));
            bed = B.Go("Bed", room.transform, Vector3.right);
            room.AddComponent<DisParent>().transformToDisparent = new[] { bed.transform };
            label = B.Add<PlayerNameLabel>("Name", null).transform;
            electrode = B.Add<ElectrodoVCanvas>("V1", null).transform;
            rope = B.Add<MeshRenderer>("Rope", null, r => r.gameObject.AddComponent<UT6RopeController>());
            date = B.Text("Date", null);
            date.gameObject.AddComponent<PrintFecha>();
        });
        Assert.False(hint.activeSelf || bed.transform.parent);
        Assert.Equal(new Vector3(6, 0, 0), bed.transform.position);
        Assert.StartsWith(DateTime.Now.ToString("d"), date.text);
        Assert.False(rope.enabled);
        rope.GetComponent<UT6RopeController>().ShowRope();
        Assert.True(rope.enabled);

        group.SetActive(true);
        Assert.Equal((true, true, false), (monitor.activeSelf, cable.activeSelf, cover.activeSelf));
        group.SetActive(false);
        Assert.Equal((false, false, true), (monitor.activeSelf, cable.activeSelf, cover.activeSelf));

        // Labels face the main camera, and keep still without one.
        Assert.Equal(Quaternion.identity, label.rotation);
        B.Add<Camera>("Camera", null, c => c.gameObject.tag = "MainCamera").transform.position = new Vector3(0, 0, -5);
        Engine.Step();
        Assert.True(Vector3.Distance(Vector3.back, label.forward) + Vector3.Distance(Vector3.back, electrode.forward) < 1e-3f);
    }
}
