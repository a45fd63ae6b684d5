/*
 * Clears the TMP input field on the same object each time it is enabled.
 */
using UnityEngine;

public class ResetInputFieldContentOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<TMPro.TMP_InputField>().text = string.Empty;
    }
}
