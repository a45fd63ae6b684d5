using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ColoredGraphicUI : MonoBehaviour
{
    public int colorIndex;
    public Color selectedColor;

    Graphic graphicElement;

    static List<ColoredGraphicUI> instances = new List<ColoredGraphicUI>();

    void Awake()
    {
        instances.Add(this);
    }
    void Start()
    {
        graphicElement = GetComponent<Graphic>();

        if (graphicElement != null)
        {
            UpdateColor();
        }
        OnEnable();
    }
    public static void UpdateColorFromPalette()
    {
        foreach (ColoredGraphicUI instance in instances)
        {
            if (instance)
            {
                instance.UpdateColor();
            }
        } 
    }
    private void OnEnable()
    {
        UpdateColor();
    }
    void UpdateColor()
    {
        if (graphicElement != null)
        {
            Color c = ColorManager.customColors[colorIndex];
            if (graphicElement.color != c)
            {
                graphicElement.color = c;
            }
        }
    }
    void OnDestroy()
    {
        if (instances.Contains(this))
        {
            instances.Remove(this);
        }
    }
}
