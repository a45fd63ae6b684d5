using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ColoredButtonUI : MonoBehaviour
{
    public int colorIndexNormal;
    public Color selectedNormalColor;
    public int colorIndexHighlighted;
    public Color selectedHighlightedColor;
    public int colorIndexPressed;
    public Color selectedPressedColor;

    Button buttonElement;

    static List<ColoredButtonUI> instances = new List<ColoredButtonUI>();

    void Awake()
    {
        instances.Add(this);
    }
    void Start()
    {
        buttonElement = GetComponent<Button>();
        
        if (buttonElement != null)
        {
            UpdateColor();
        }
        OnEnable();
    }
    private void OnEnable()
    {
        UpdateColor();
    }
    public static void UpdateColorFromPalette()
    {
        foreach (ColoredButtonUI instance in instances)
        {
            if (instance)
            {
                instance.UpdateColor();
            }
        }
    }
    void UpdateColor()
    {
        if (buttonElement != null && ColorManager.customColors.Count > 0)
        {
            ColorBlock cb = buttonElement.colors;
            Color c = ColorManager.customColors[colorIndexNormal];
            if (cb.normalColor != c)
            {
                cb.normalColor = c;
            }
            c = ColorManager.customColors[colorIndexHighlighted];
            if (cb.highlightedColor != c)
            {
                cb.highlightedColor = c;
            }
            c = ColorManager.customColors[colorIndexPressed];
            if (cb.pressedColor != c)
            {
                cb.pressedColor = c;
            }
            buttonElement.colors = cb;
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
