/*
 * Writes the local date and time, in default string format, into the TextMeshPro text on the same
 * object once at Start.
 */
using TMPro;
using UnityEngine;

public class PrintFecha : MonoBehaviour
{
    private TextMeshProUGUI fechaText;

    void Awake()
    {
        fechaText = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
        fechaText.text = System.DateTime.Now.ToString();
    }
}
