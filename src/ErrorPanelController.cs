/*
 * An error pop-up that shows a localized message and closes through the pop-up manager.
 */
using UnityEngine;
using TMPro;

public class ErrorPanelController : PopUpPanel
{
    public override void Init(string messageKey)
    {
        base.Init(messageKey);
    }

    public void CloseErrorPanel()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
    }

}
