/*
 * On Awake, even in edit mode, replaces ColorManager's shared colors with this component's own
 * colorList.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ColorManagerEditor : MonoBehaviour
{
    public List<Color> colorList = new List<Color>();

    void Awake()
    {
        UpdateColor();
    }
    private void UpdateColor()
    {
        ColorManager.customColors = colorList;
    }
}
