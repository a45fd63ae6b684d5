/*
 * Tags a UI element with a content category and lets a page set the palette index of the
 * ColoredGraphicUI on the same object, found in Awake.
 */
using UnityEngine;

public class ColoredContentElement : MonoBehaviour
{
    [System.Serializable]
    public enum ElementType
    {
        graphicLight,
        graphic,
        title,
        textLight,
        text,
        icon
    }
    public ElementType elementType;

    ColoredGraphicUI coloredGraphic;

    void Awake()
    {
        coloredGraphic = GetComponent<ColoredGraphicUI>();
    }
    public void SetColor(int index)
    {
        coloredGraphic.colorIndex = index;
    }
}
