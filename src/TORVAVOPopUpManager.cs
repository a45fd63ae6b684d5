/*
 * Shows pop-ups by instantiating the prefab for a PopUpType under the scene's PopUpParentCanvas
 * and giving it a message key. CloseCurrentPopUpPanel destroys the panel shown last.
 */
using UnityEngine;

public class TORVAVOPopUpManager : MonoBehaviour
{
    public PopUpType currentPanelType;
    public GameObject errorPanelPrefab;
    public GameObject processingPanelPrefab;
    public GameObject confirmationPanelPrefab;
    public GameObject feedBackPanelPrefab;
    private GameObject currentPopUpPanel;


    public void ShowPopUpPanel(PopUpType type, string messageKey, System.Action onConfirmationAction = null)
    {
        // A confirmation pop-up with no action is not shown; the call only logs and returns.
        if (type == PopUpType.Confirmation && onConfirmationAction == null)
        {
            Debug.Log("A confirmation panel needs a onConfirmation Action");
            return;
        }

        GameObject PanelPrefab = null;


        // Needs a PopUpParentCanvas in the loaded scenes, and looks it up again on every call.
        Transform parentCanvasTransform = FindObjectOfType<PopUpParentCanvas>().transform;

        switch (type)
        {
            case PopUpType.Error:
                PanelPrefab = errorPanelPrefab;

                break;
            case PopUpType.Processing:
                PanelPrefab = processingPanelPrefab;
                break;
            case PopUpType.Confirmation:
                PanelPrefab = confirmationPanelPrefab;
                break;
            case PopUpType.FeedBack:
                PanelPrefab = feedBackPanelPrefab;
                break;

        }

        // currentPopUpPanel is overwritten here, so a panel shown earlier is no longer the one
        // CloseCurrentPopUpPanel destroys.
        currentPopUpPanel = Instantiate(PanelPrefab, parentCanvasTransform);

        // The action reaches the panel's ConfirmationPanelController before Init receives the
        // message key.
        if (onConfirmationAction != null)
        {
            currentPopUpPanel.GetComponent<ConfirmationPanelController>().SetConfirmationAction(onConfirmationAction);
        }
        currentPopUpPanel.GetComponent<PopUpPanel>().Init(messageKey);



    }

    public void CloseCurrentPopUpPanel()
    {
        Destroy(currentPopUpPanel);
        currentPopUpPanel = null;
    }





    public enum PopUpType
    {
        Error, Processing, Confirmation, FeedBack
    }
}
