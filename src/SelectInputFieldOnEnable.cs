/*
 * Selects the TMP input field on the same object each time it is enabled, after waiting one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectInputFieldOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(WaitToSelectInputField());
    }

    private IEnumerator WaitToSelectInputField()
    {
        // Yielding null delays the selection until the next frame.
        yield return null;
        GetComponent<TMPro.TMP_InputField>().Select();
    }
}
