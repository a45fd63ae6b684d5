/*
 * Color palette asset that, on Awake and on every Inspector edit, makes its list ColorManager's
 * shared colors, then recolors all registered graphics and buttons.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ColorPalette", menuName = "ColorManager/ColorPalette", order = 1)]
public class ColorPalette : ScriptableObject
{
    public List<Color> colors;

    void Awake()
    {
        UpdateColor();
    }
    private void OnValidate()
    {
        UpdateColor();
    }
    void UpdateColor()
    {
        ColorManager.customColors = colors;
        ColoredGraphicUI.UpdateColorFromPalette();
        ColoredButtonUI.UpdateColorFromPalette();
    }
}
