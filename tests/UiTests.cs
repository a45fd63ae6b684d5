using System;
using System.Collections.Generic;
using Host;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Made;
using E = ColoredContentElement.ElementType;

/// <summary>Jobs 25 (UI colours) and 26 (UI helpers and props), on objects made as a scene holds them.</summary>
public class UiTests
{
    static void Woken(Action build) { Scene(build); Engine.Step(); }

    static Image Painted(string name, Transform parent, int index, E? role = null)
    {
        var i = B.Add<Image>(name, parent, x => x.gameObject.AddComponent<ColoredGraphicUI>().colorIndex = index);
        if (role != null) i.gameObject.AddComponent<ColoredContentElement>().elementType = role.Value;
        return i;
    }

    [Fact]
    public void UI_colours()
    {
        ColorManager.customColors = null;
        Image title = null; Button button = null;
        Woken(() =>
        {
            var canvas = B.Canvas("Canvas").transform;
            title = Painted("Title", canvas, 1);
            button = B.Button("Ok", canvas, null);
            B.Add<ColoredButtonUI>(button.gameObject, c => { c.colorIndexNormal = 1; c.colorIndexHighlighted = 2; c.colorIndexPressed = 3; });
        });
        var palette = Resources.Load<ColorPalette>("ColorPalette").colors;
        Assert.Equal(palette[1], title.color);
        Assert.Equal((palette[1], palette[2], palette[3]), (button.colors.normalColor, button.colors.highlightedColor, button.colors.pressedColor));
    }

    [Fact]
    public void Palette_replaced_and_repainted()
    {
        Image graphic = null, icon = null, title = null; Button button = null; ColoredContentPage page = null;
        Woken(() =>
        {
            B.Add<ColorManagerEditor>("Colors", null, e => e.colorList = new List<Color> { Red, Green, Color.blue, Color.white });
            button = B.Add<Button>("Ok", null, b => b.gameObject.AddComponent<ColoredButtonUI>().colorIndexPressed = 1);
            page = B.Add<ColoredContentPage>("Page", null);
            graphic = Painted("Graphic", page.transform, 0, E.graphic);
            title = Painted("Title", page.transform, 0, E.title);
            icon = Painted("Icon", page.transform, 0, E.icon);
        });
        // The editor's list replaces the palette.
        Assert.Equal((Red, Red, Green), (graphic.color, button.colors.normalColor, button.colors.pressedColor));

        // The page hands each role its index (not icons); a repaint applies it.
        page.SetElementsColor(3, 1, 2, 3, 3);
        Assert.Equal(Red, graphic.color);
        ColoredGraphicUI.UpdateColorFromPalette();
        Assert.Equal((Green, Color.blue, Red), (graphic.color, title.color, icon.color));

        // A destroyed graphic is skipped.
        UnityEngine.Object.Destroy(title.gameObject);
        Engine.Step();
        ColorManager.customColors = new List<Color> { Color.white, Red, Green, Color.blue };
        ColoredGraphicUI.UpdateColorFromPalette();
        ColoredButtonUI.UpdateColorFromPalette();
        Assert.Equal((Red, Red), (graphic.color, button.colors.pressedColor));

        // A loaded ColorPalette (woken on load) replaces it and repaints.
        var loaded = Resources.Load<ColorPalette>("ColorPalette");
        Assert.Same(loaded.colors, ColorManager.customColors);
        Assert.Equal(loaded.colors[1], graphic.color);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UI_helpers_and_props()
    {
        TMP_InputField name = null; SIToggle toggle = null; GameObject panel = null;
        Woken(() =>
        {
            B.Add<EventSystem>("EventSystem", null);
            panel = B.Canvas("Form").gameObject;
            panel.SetActive(false);
            name = B.Input("Name", panel.transform);
            name.gameObject.AddComponent<ResetInputFieldContentOnEnable>();
            name.gameObject.AddComponent<SelectInputFieldOnEnable>();
            toggle = B.Add<SIToggle>("Private", panel.transform, t => t.isOnIcon = B.Go("Icon", t.transform));
            UnityEventTools.AddPersistentListener(B.Add<Button>(toggle.gameObject).onClick, toggle.ChangeToogleIsOnValue);
        });
        // Shown: focus a frame later; the icon follows the toggle.
        panel.SetActive(true);
        Assert.False(name.isFocused);
        Engine.Step();
        Assert.True(name.isFocused);
        Assert.False(toggle.isOnIcon.activeSelf);
        Play.Do("type Form/Name Ana", "click Form/Private");
        Assert.True(toggle.isOn && toggle.isOnIcon.activeSelf);
        Play.Do("click Form/Private");
        Assert.False(toggle.isOn || toggle.isOnIcon.activeSelf);

        // Shown again, the field is blank.
        panel.SetActive(false);
        panel.SetActive(true);
        Assert.Equal("", name.text);
    }

    [Fact]
    public void AnimateOnEnable_shows_after_delay_and_hides()
    {
        AnimateOnEnable anim = null;
        Woken(() =>
        {
            var go = B.Go("Window", null, false);
            go.AddComponent<RectTransform>().localScale = new Vector3(2, 2, 1);
            go.AddComponent<CanvasGroup>();
            anim = B.Add<AnimateOnEnable>(go, a => { a.onEnableDelay = 0.5f; a.setInactiveOnHide = true; });
        });
        var group = anim.GetComponent<CanvasGroup>();
        anim.gameObject.SetActive(true);
        Engine.Run(0.3f);
        Assert.Equal((0f, new Vector2(1.2f, 2)), (group.alpha, (Vector2)anim.transform.localScale));
        Engine.Run(2f);
        Assert.Equal((1f, new Vector2(2, 2)), (group.alpha, (Vector2)anim.transform.localScale));
        anim.Hide();
        Engine.Run(2f);
        Assert.False(group.alpha > 0 || anim.gameObject.activeSelf);

        // Hide during the delay cancels the pending Show.
        anim.setInactiveOnHide = false;
        anim.gameObject.SetActive(true);
        anim.Hide();
        Engine.Run(2f);
        Assert.Equal(0f, group.alpha);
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
