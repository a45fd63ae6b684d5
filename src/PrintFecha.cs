using TMPro;
using UnityEngine;

/// <summary>
/// Writes the local date and time, in the current culture's format, once at start.
/// </summary>
public class PrintFecha : MonoBehaviour
{
    private TextMeshProUGUI tmpF;

    void Awake()
    {
        tmpF = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
        tmpF.text = System.DateTime.Now.ToString();
    }
}
