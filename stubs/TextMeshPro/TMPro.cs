// Stand-in for Unity's TextMeshPro (TMPro); not the real package. Texts keep their string and colour,
// the input field keeps its text, focus and events, the dropdown its options, value and caption.
// Nothing is drawn or laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        TMP_Text m_TextComponent;
        string m_Text = string.Empty;
        [NonSerialized] bool m_Focused;

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public bool isFocused => m_Focused;

        // Setting a different text shows it in textComponent and raises onValueChanged.
        public string text
        {
            get => m_Text;
            set
            {
                value ??= string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        void UpdateLabel() { if (m_TextComponent) m_TextComponent.text = m_Text; }

        protected override void OnEnable() => UpdateLabel();
        protected override void OnDisable() => m_Focused = false;

        // Selected through the EventSystem (Select), the field takes the keyboard focus.
        public override void OnSelect(BaseEventData eventData) { if (IsActive() && IsInteractable()) m_Focused = true; }
        public override void OnDeselect(BaseEventData eventData) => m_Focused = false;
    }

    public class TMP_Dropdown : DropdownBase<TMP_Dropdown>
    {
        TMP_Text m_CaptionText;
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        protected override void ShowCaption(string text) { if (m_CaptionText) m_CaptionText.text = text; }
    }
}
