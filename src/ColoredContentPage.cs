/*
 * Collects the ColoredContentElement components under this object in Awake. SetElementsColor then
 * gives each one the palette index that matches its category. SetElementsColor reads that array,
 * so it must run after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColoredContentPage : MonoBehaviour
{
    public int colorIndexGraphics;
    public int colorIndexTitle;
    public int colorIndexText;

    public ColoredContentElement[] coloredContentElement;

    void Awake()
    {
        // GetComponentsInChildren also returns a component on this object itself and skips
        // inactive children.
        coloredContentElement = GetComponentsInChildren<ColoredContentElement>();
    }
    public void SetElementsColor(int indexGraphicsLight, int indexGraphics, int indexTitle, int indexTextLight, int indexText)
    {
        // Icon elements match no branch and keep their current index; e.g. a title gets indexTitle
        // while an icon is left as it was.
        for (int i = 0; i < coloredContentElement.Length; i++)
        {
            if (coloredContentElement[i].elementType == ColoredContentElement.ElementType.graphicLight)
            {
                coloredContentElement[i].SetColor(indexGraphicsLight);
            }
            else if (coloredContentElement[i].elementType == ColoredContentElement.ElementType.graphic)
            {
                coloredContentElement[i].SetColor(indexGraphics);
            }
            else if (coloredContentElement[i].elementType == ColoredContentElement.ElementType.title)
            {
                coloredContentElement[i].SetColor(indexTitle);
            }
            else if (coloredContentElement[i].elementType == ColoredContentElement.ElementType.textLight)
            {
                coloredContentElement[i].SetColor(indexTextLight);
            }
            else if (coloredContentElement[i].elementType == ColoredContentElement.ElementType.text)
            {
                coloredContentElement[i].SetColor(indexText);
            }
        }
    }
}
