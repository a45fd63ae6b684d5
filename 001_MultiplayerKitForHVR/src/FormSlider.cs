using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FormSlider : MonoBehaviour
{
    public TMP_InputField sliderValueInputField;
    public Slider slider;
    private void Start()
    {
        SetSliderValue(slider.value);
    }

    public void ChangeSliderValue(float newValue)
    {
        // Formats the value with the current culture.
        sliderValueInputField.text = newValue.ToString();
    }

    public void SetSliderValue(float newValue)
    {
        slider.value = newValue;
        ChangeSliderValue(newValue);
    }

    public void SetSliderValue(string newValue)
    {
        // float.Parse uses the current culture and throws on empty or non-numeric text.
        float newSliderValue = float.Parse(newValue);
        slider.value = newSliderValue;
        ChangeSliderValue(newSliderValue);
    }
}
