/*
 * A feedback pop-up that shows a localized message through the base class and closes through the
 * pop-up manager's close-current call.
 */
using Unity.Services.Lobbies;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Unity.Services.Lobbies.Models;

public class FeedBackPanelController : PopUpPanel
{
    #region Public Methods
    public override void Init(string messageKey)
    {
        base.Init(messageKey);
    }

    public void CloseFeedBackPanel()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
    }

    #endregion

}
