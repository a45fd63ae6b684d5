/*
 * Connects a physics push button to the interaction's state callbacks. Pressing the button reports
 * the interaction as done only in the interactable state, because that is the only state that
 * attaches the press listener. The done, hide and visible states remove every ButtonDown listener,
 * so presses are ignored there.
 */
using HurricaneVR.Framework.Components;

public class ButtonInteraction : Interaction
{
    public HVRPhysicsButton button;

    /// <summary>
    /// The button is tagged with a SetInteractableType component only if it has none yet, so
    /// repeated calls never stack duplicates.
    /// </summary>
    protected override void SetInteractionType()
    {
        intType = InteractableType.Button;

        if (!button.GetComponent<SetInteractableType>())
        {
            button.gameObject.AddComponent<SetInteractableType>().type = intType;
        }

    }

    /// <summary>
    /// The pressed button passed in is not inspected; any ButtonDown event reports success.
    /// </summary>
    private void ButtonDown(HVRPhysicsButton button)
    {
        this.InteractionDoneServerRpc(true);
    }

    public override void StateDone()
    {
        button.gameObject.SetActive(true);
        button.enabled = false;
        button.ButtonDown.RemoveAllListeners();
    }

    public override void StateHide()
    {
        button.gameObject.SetActive(false);
        button.ButtonDown.RemoveAllListeners();
    }

    public override void StateInteractable()
    {
        button.gameObject.SetActive(true);
        button.enabled = true;
        // The listener added here is cleared by StateDone, StateHide and StateVisible through
        // RemoveAllListeners.
        button.ButtonDown.AddListener(ButtonDown);
    }

    public override void StateVisible()
    {
        button.gameObject.SetActive(true);
        button.enabled = false;
        button.ButtonDown.RemoveAllListeners();
    }
}
