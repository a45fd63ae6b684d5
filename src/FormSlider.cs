/*
 * Keeps a slider and a text field showing the same number, whichever of the two the user changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FormSlider : MonoBehaviour
{
    public TMP_InputField sliderValueInputField;
    public Slider slider;
    private void Start()
    {
        // Pushes the slider's starting value into the text field.
        SetSliderValue(slider.value);
    }

    public void ChangeSliderValue(float newValue)
    {
        // Formats in the current culture, matching the parse below, and writes only the text,
        // leaving the slider unchanged.
        sliderValueInputField.text = newValue.ToString();
    }

    public void SetSliderValue(float newValue)
    {
        slider.value = newValue;
        ChangeSliderValue(newValue);
    }

    public void SetSliderValue(string newValue)
    {
        // Parsed in the current culture; empty or non-numeric text keeps the slider's value.
        if (!float.TryParse(newValue, out float newSliderValue))
            newSliderValue = slider.value;
        slider.value = newSliderValue;
        ChangeSliderValue(newSliderValue);
    }
}
