/*
 * Shows a localized message and runs a caller-supplied action on confirm; cancel asks the pop-up
 * manager to close the current pop-up.
 */
using System;
using Unity.Services.Lobbies.Models;
using UnityEngine;

public class ConfirmationPanelController : PopUpPanel
{

    public System.Action onConfirmAction = null;

    private CanvasGroup cg;

    private void Awake()
    {
        cg = GetComponent<CanvasGroup>();
    }

    public override void Init(string messageKey)
    {
        base.Init(messageKey);
    }

    public void SetConfirmationAction(System.Action confirmationAction)
    {
        onConfirmAction = confirmationAction;
    }

    public void Confirm()
    {
        // Blocks further clicks on the panel before the action runs, so a second press cannot
        // invoke it again.
        cg.interactable = false;
        onConfirmAction?.Invoke();
    }

    public void CancelConfirmation()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
    }
}
