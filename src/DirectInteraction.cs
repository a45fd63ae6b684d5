/*
 * Completes a touch-style interaction when a tagged hand is inside a trigger collider. Awake
 * attaches a DirectInteractionTrigger to the collider, which keeps the list of hands in reach.
 * Update polls that list every frame while the state is Interactable. The interaction completes
 * either when InputToActivate fires or, if the action has no bindings at all, on contact alone.
 * After completing, it disables the input and the collider so later frames send nothing more.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Controls the behaviour of direct objects.
/// </summary>
public class DirectInteraction : Interaction
{
    public string handTag = "Hand";
    public InputAction InputToActivate;

    public GameObject interactionObj;

    public Collider triggerCollider;
    private DirectInteractionTrigger triggerAction;

    protected override void Awake()
    {
        base.Awake();
        // A new trigger component is added on each Awake, and this instance and the hand tag are
        // passed to it.
        triggerAction = triggerCollider.gameObject.AddComponent<DirectInteractionTrigger>();
        triggerAction.directInteraction = this;
        triggerAction.handTag = handTag;
    }

    void Update()
    {
        // Unlike the door and drawer, this check has no server guard, so any peer that sees a hand
        // in reach can send the RPC.
        if (actualState.Value == State.Interactable)
        {
            if (triggerAction.handsOnReach.Count > 0)
            {
                if (InputToActivate.triggered)
                {
                    InteractionDoneServerRpc(true);
                    InputToActivate?.Disable();
                    triggerCollider.enabled = false;
                }
                // If there is no input binded, the direct interaction is activated on touch.
                else if (InputToActivate.bindings.Count == 0)
                {
                    InteractionDoneServerRpc(true);
                    InputToActivate?.Disable();
                    triggerCollider.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// The non-VR path, called through DirectInteractionTrigger, completes the interaction without
    /// checking the state or the hands in reach.
    /// </summary>
    public void NoVRDirectInteraction()
    {
        InteractionDoneServerRpc(true);
        InputToActivate?.Disable();
        triggerCollider.enabled = false;
    }

    public override void StateDone()
    {
        InputToActivate?.Disable();
        triggerCollider.enabled = false;
        interactionObj.SetActive(true);
    }

    public override void StateHide()
    {
        InputToActivate?.Disable();
        triggerCollider.enabled = false;
        interactionObj.SetActive(false);
    }

    public override void StateInteractable()
    {
        InputToActivate?.Enable();
        triggerCollider.enabled = true;
        interactionObj.SetActive(true);
    }

    public override void StateVisible()
    {
        InputToActivate?.Disable();
        triggerCollider.enabled = false;
        interactionObj.SetActive(true);
    }

    protected override void SetInteractionType()
    {
        intType = InteractableType.Direct;

        if (!triggerCollider.GetComponent<SetInteractableType>())
        {
            triggerCollider.gameObject.AddComponent<SetInteractableType>().type = intType;
        }
    }
}
