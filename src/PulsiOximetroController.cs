/*
 * Shows heart-rate and SpO2 values on two text fields. EncenderPulsioximetro switches the display
 * canvas on.
 */
using UnityEngine;

public class PulsiOximetroController : MonoBehaviour
{
    public TMPro.TextMeshProUGUI HRText;
    public TMPro.TextMeshProUGUI SPO2Text;

    public GameObject canvas;

    public void EncenderPulsioximetro()
    {
        canvas.SetActive(true);
    }

    public void SetHRText(float frecuency)
    {
        // The float is written with default ToString formatting, for example 98.5f shows as
        // "98.5".
        HRText.text = frecuency.ToString();
    }

    public void SetSPO2Text(float frecuency)
    {
        SPO2Text.text = frecuency.ToString();
    }
}
