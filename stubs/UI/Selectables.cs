// Stand-in for Unity's UnityEngine.UI controls (the Unity UI package is not on this machine):
// ColorBlock, Selectable (interactable, targetGraphic, colors, Select), Button, Toggle, Slider,
// the legacy Dropdown and ScrollRect. Their state and events work; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255),
            highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255),
        };
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        bool m_Interactable = true;

        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }

        // Turning it off while it is the EventSystem's selected object deselects it.
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting)
                    es.SetSelectedGameObject(null);
            }
        }

        // Its own interactable flag and every enabled parent CanvasGroup allow interaction.
        public bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        // Makes this the EventSystem's selected object (nothing without an EventSystem).
        public void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting a different value raises onValueChanged.
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_MinValue = 0f;
        float m_MaxValue = 1f;
        float m_Value;

        public RectTransform handleRect { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }

        // Clamped to minValue..maxValue; a change raises onValueChanged.
        public float value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    // What Dropdown and TMP_Dropdown share (each gets its own OptionData and DropdownEvent types).
    public abstract class DropdownBase<TDropdown> : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;

        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // Clamped to the options (ignored while there are none); a change shows the option and raises onValueChanged.
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int input, bool sendCallback)
        {
            if (m_Options.Count == 0) return;
            int v = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (v == m_Value) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        // Writes the selected option's text into the caption.
        public void RefreshShownValue() => ShowCaption(m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)]?.text ?? string.Empty : string.Empty);
        protected virtual void ShowCaption(string text) { }

        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
    }

    public class Dropdown : DropdownBase<Dropdown>
    {
        Text m_CaptionText;
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        protected override void ShowCaption(string text) { if (m_CaptionText) m_CaptionText.text = text; }
    }

    public class ScrollRect : UIBehaviour
    {
        // Nothing is laid out here, so the scroll position (0 bottom, 1 top) is kept as set.
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
