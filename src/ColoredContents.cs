/*
 * Plain data holder: a palette index and a selected color for each of six content categories,
 * hidden from the default Inspector drawing but still serialized as public fields.
 */
using UnityEngine;

public class ColoredContents : MonoBehaviour
{
    [HideInInspector] public int colorIndexGraphicsLight;
    [HideInInspector] public Color selectedGraphicsLightColor;
    [HideInInspector] public int colorIndexGraphics;
    [HideInInspector] public Color selectedGraphicsColor;
    [HideInInspector] public int colorIndexTitle;
    [HideInInspector] public Color selectedTitleColor;

    [HideInInspector] public int colorIndexTextLight;
    [HideInInspector] public Color selectedTextLightColor;

    [HideInInspector] public int colorIndexText;
    [HideInInspector] public Color selectedTextColor;

    [HideInInspector] public int colorIndexIcon;
    [HideInInspector] public Color selectedIconColor;
}
