// Stand-in for Unity's UnityEngine.UI graphics (the Unity UI package is not on this machine):
// Graphic with its colour, Image, Text and GraphicRaycaster. Nothing is drawn or raycast.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Image : Graphic { }

    // The legacy UI text.
    public class Text : Graphic
    {
        string m_Text = string.Empty;
        public string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }

    public class GraphicRaycaster : UIBehaviour { }
}
