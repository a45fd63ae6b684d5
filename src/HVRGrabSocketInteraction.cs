/*
 * Runs a networked placement step in which the correct grabbable must be put into a given HVR
 * socket, and decoy grabbables may also be present. On every peer, each state synced by the base
 * Interaction shows, hides, enables or disables the socket, the correct object and the decoys. On
 * the server, the socket's Grabbed event either reports a decoy or completes the step for the
 * correct object. The Done and Interactable states then move the correct object into or out of the
 * socket, so placement matches the state.
 */
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.Grabbers;
using MultiplayerKitForHVR.General;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Events;

public class HVRGrabSocketInteraction : Interaction
{
    /// <summary>
    /// Only this object completes the step. Awake reads its NetworkChangeOwnership component, so it
    /// must be assigned before Awake runs.
    /// </summary>
    public HVRGrabbable correctGrabbable;
    public bool freezeWrongGBOnDone = true;

    public System.Collections.Generic.List<HVRGrabbable> wrongGrabbables;
    NetworkChangeOwnership netOnwer;
    public NetworkedSocketScript socket;

    /// <summary>
    /// Raised only on the server, with this interaction's id, when a decoy is socketed. The state
    /// stays unchanged.
    /// </summary>
    public UnityEvent<int> onServerWrongGrababble;



    protected override void Awake()
    {
        netOnwer = correctGrabbable.GetComponent<NetworkChangeOwnership>();
        // The listener is added before base.Awake, which registers the id and tags the objects
        // through SetInteractionType.
        socket.Grabbed.AddListener(OnGrabbed);
        base.Awake();
    }
    private void OnGrabbed(HVRGrabberBase grabber, HVRGrabbable grababble)
    {
        // Only the spawned server judges a socketing. Clients learn the result through the synced
        // state.
        if (!IsSpawned || !IsServer)
            return;
        if (wrongGrabbables.Contains(grababble))
        {
            //wrong Interaction
            onServerWrongGrababble.Invoke(id);
            return;
        }

        // A grabbable that is neither a decoy nor the correct one is ignored. The RPC runs
        // directly on the server, and the base handler ignores it unless the state is
        // Interactable.
        if (correctGrabbable == grababble)
        {
            InteractionDoneServerRpc(true);
        }
    }

    public override void StateDone()
    {

        socket.gameObject.SetActive(true);
        // The socket stays active but no longer interacts, so the placed object stays where it is.
        socket.CanInteract = false;
        correctGrabbable.gameObject.SetActive(true);

        if (freezeWrongGBOnDone)
        {

            foreach (var wrongGrabbable in wrongGrabbables)
            {
                wrongGrabbable.gameObject.SetActive(true);
                wrongGrabbable.enabled = false;

            }
        }
        if (IsServer)
        {


            // When Done was reached without the correct object in this socket, the server releases
            // whatever the socket holds so it is empty before TryGrab. It then sets ownership on
            // the correct object and has the socket grab it.
            if (correctGrabbable.Socket != socket)
            {
                if (socket.GrabbedTarget)
                {
                    socket.ForceRelease();
                }
                correctGrabbable.GetComponent<NetworkChangeOwnership>().SetOwnership();
                socket.TryGrab(correctGrabbable);
            }



        }
    }

    public override void StateHide()
    {
        socket.gameObject.SetActive(false);
        correctGrabbable.gameObject.SetActive(false);
        foreach (var wrongGrabbable in wrongGrabbables)
        {
            wrongGrabbable.gameObject.SetActive(false);

        }
    }

    public override void StateInteractable()
    {
        socket.gameObject.SetActive(true);
        socket.enabled = true;
        correctGrabbable.gameObject.SetActive(true);
        correctGrabbable.enabled = true;
        foreach (var wrongGrabbable in wrongGrabbables)
        {
            wrongGrabbable.gameObject.SetActive(true);
            wrongGrabbable.enabled = true;
        }

        // When the state returns to Interactable, for example on a reset, the server empties the
        // socket so the step must be done again.
        if (IsServer)
        {
            if (correctGrabbable.Socket == socket)
            {
                socket.ForceRelease();
            }
        }
    }

    public override void StateVisible()
    {
        socket.gameObject.SetActive(true);
        // Everything is shown, but the socket and grabbable components are disabled.
        socket.enabled = false;
        correctGrabbable.gameObject.SetActive(true);
        correctGrabbable.enabled = false;

        foreach (var wrongGrabbable in wrongGrabbables)
        {
            wrongGrabbable.gameObject.SetActive(true);
            wrongGrabbable.enabled = false;
        }
    }


    protected override void SetInteractionType()
    {
        intType = InteractableType.Grabable;
        // An existing SetInteractableType keeps its own type, and only missing ones are added. The
        // socket is tagged HVRSocket and the other objects get intType.
        if (correctGrabbable.GetComponent<SetInteractableType>() == null)
        {
            correctGrabbable.gameObject.AddComponent<SetInteractableType>().type = intType;

        }

        if (socket.GetComponent<SetInteractableType>() == null)
        {
            socket.gameObject.AddComponent<SetInteractableType>().type = InteractableType.HVRSocket;

        }

        foreach (var wrongGrabbable in wrongGrabbables)
        {
            if (wrongGrabbable.GetComponent<SetInteractableType>() == null)
            {
                wrongGrabbable.gameObject.AddComponent<SetInteractableType>().type = intType;
            }
        }
    }

}
