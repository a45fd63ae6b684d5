/*
 * Keeps one shared color list: the first get loads it from the ColorPalette asset in Resources if
 * unset, and set replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ColorManager
{
    static List<Color> _customColors;
    public static List<Color> customColors
    {
        get 
        {
            if (_customColors == null)
            {
                _customColors = Resources.Load<ColorPalette>("ColorPalette").colors;
            }
            return _customColors;
        }
        set 
        {
            _customColors = value;
        }
    }
}
