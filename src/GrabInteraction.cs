/*
 * Manages a grabbable object and the socket where it must be placed. Awake resolves both and wires
 * the socket back to this interaction and to the grabbable. The state callbacks set grabState and
 * the grabbable's physics, and Update keeps the grabbable's active flag equal to grabState every
 * frame. IsGrababble reports whether the networked ownership component says the object is free.
 * SetInteractionType tags the grabbable as Grabable and the socket as Socket.
 */
using HurricaneVR.Framework.Core;
using MultiplayerKitForHVR.General;
using UnityEngine;

/// <summary>
/// Controls the behaviour of grab objects.
/// </summary>
public class GrabInteraction : Interaction
{
    public HVRGrabbable grabbable;
    private NetworkChangeOwnership netOnwer;

    public InteractSocket socket;

    protected override void Awake()
    {
        // The grabbable and socket are resolved before base.Awake runs, which differs from the
        // other interactions that call base.Awake first.
        if (!grabbable)
            grabbable = GetComponentInChildren<HVRGrabbable>();

        netOnwer = grabbable.GetComponent<NetworkChangeOwnership>();

        if (!socket)
            socket = GetComponentInChildren<InteractSocket>();

        socket.myInteraction = this;
        socket.grabbable = grabbable;

        base.Awake();
    }

    void Update()
    {
        // Re-applying grabState each frame reverts any other code that changes the grabbable's
        // active flag.
        if (grabState != grabbable.gameObject.activeSelf)
        {
            grabbable.gameObject.SetActive(grabState);
        }
    }

    public bool IsGrababble()
    {
        // The object is grabbable only while InUse is false.
        return !netOnwer.InUse.Value;
    }

    public override void StateDone()
    {
        grabbable.GetComponent<Rigidbody>().isKinematic = true;
        grabbable.enabled = false;
        grabState = false;
        grabbable.gameObject.SetActive(false);
        // The grabbable is hidden first, then the socket is told the interaction is finished.
        socket.InteractionDone();
    }

    public override void StateHide()
    {
        socket.ResetSocket();
        grabbable.GetComponent<Rigidbody>().isKinematic = true;
        grabbable.enabled = false;
        grabState = false;
        grabbable.gameObject.SetActive(false);
    }

    public override void StateInteractable()
    {
        socket.ResetSocket();
        grabbable.GetComponent<Rigidbody>().isKinematic = false;
        grabbable.enabled = true;
        grabState = true;
        grabbable.gameObject.SetActive(true);
    }

    public override void StateVisible()
    {
        socket.ResetSocket();
        grabbable.GetComponent<Rigidbody>().isKinematic = true;
        grabbable.enabled = false;
        // Visible keeps the object shown but kinematic and non-grabbable, since grabState is true
        // while the component is disabled.
        grabState = true;
        grabbable.gameObject.SetActive(true);
    }

    protected override void SetInteractionType()
    {
        intType = InteractableType.Grabable;

        if (!grabbable.GetComponent<SetInteractableType>())
        {
            grabbable.gameObject.AddComponent<SetInteractableType>().type = intType;
        }
        if (!socket.GetComponent<SetInteractableType>())
        {
            socket.gameObject.AddComponent<SetInteractableType>().type = InteractableType.Socket;
        }
    }

    /// <summary>
    /// This starts true, so Update leaves the object active until a state callback changes it.
    /// </summary>
    private bool grabState = true;
}
