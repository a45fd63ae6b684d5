/*
 * Colours a rounded image green for correct feedback or red otherwise, after first removing its
 * ColoredGraphicUI component.
 */
using DTT.UI.ProceduralUI;
using UnityEngine;

public class PanelValidateButtonFeedback : MonoBehaviour
{
    public RoundedImage RI;

    public void SetFeedbackImageColor(bool correctFeedback)
    {
        Destroy(RI.GetComponent<ColoredGraphicUI>());

        if (correctFeedback)
        {
            RI.color = Color.green;
        }
        else
        {
            RI.color = Color.red;
        }
    }

}
