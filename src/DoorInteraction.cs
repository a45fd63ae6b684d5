/*
 * Drives a physics door whose interaction completes once it is swung to its target angle. Awake
 * finds the door, its grab points and its rigidbody. On the server, FixedUpdate compares the
 * door's local rotation with a target rotation. That target is derived by ReturnThisOnAxis from
 * the current Euler angles and MinAngle when startOpen is set, or MaxAngle otherwise. The state
 * callbacks enable or freeze the door and grabs. Only on the server do they snap the door to its
 * start or final angle.
 */
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.Core;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the behaviour of door objects.
/// </summary>
public class DoorInteraction : Interaction
{
    public HVRPhysicsDoor door;
    /// <summary>
    /// Every HVRGrabbable under the door is switched together, so none of them stays grabbable
    /// while the door is frozen.
    /// </summary>
    HVRGrabbable[] doorGrabs;

    // How close to fully open (in degrees) a door that starts closed must be to count as interacted
    public float openAngleThreshold = 10;

    public bool startOpen = false;

    Rigidbody doorRb;

    protected override void Awake()
    {
        base.Awake();

        if (!door)
            door = GetComponentInChildren<HVRPhysicsDoor>();
        doorGrabs = door.gameObject.GetComponentsInChildren<HVRGrabbable>();
        doorRb = door.GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Only the server checks for completion, so the RPC is sent from a single peer.
        if (!Unity.Netcode.NetworkManager.Singleton.IsServer)
            return;

        if (actualState.Value == State.Interactable)
        {
            var doorFinalRotation = door.transform.localEulerAngles;
            // A door that starts open is finished when it is closed at MinAngle. A door that
            // starts closed is finished when it is opened to MaxAngle.
            if (startOpen)
            {
                doorFinalRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorFinalRotation, door.MinAngle);
            }
            else
            {
                doorFinalRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorFinalRotation, door.MaxAngle);
            }

            // Closing needs to be within 1 degree of the target. Opening only needs to be within
            // openAngleThreshold. For example, with the default of 10 and MaxAngle 90, a door at
            // 82 degrees is 8 degrees off and completes.
            if (startOpen && Quaternion.Angle(Quaternion.Euler(doorFinalRotation), door.transform.localRotation) < 1)
            {
                InteractionDoneServerRpc(true);
            }
            else if (!startOpen && Quaternion.Angle(Quaternion.Euler(doorFinalRotation), door.transform.localRotation) < openAngleThreshold)
            {
                InteractionDoneServerRpc(true);
            }
        }
        else if (actualState.Value == State.Visible)
        {
            // In the Visible state, the server forces the rigidbody kinematic on every physics
            // step.
            if (!doorRb.isKinematic)
                doorRb.isKinematic = true;
        }
    }

    public override void StateDone()
    {
        door.GetComponent<Rigidbody>().isKinematic = true;
        door.enabled = false;
        foreach (var grab in doorGrabs)
        {
            grab.enabled = false;
        }
        door.gameObject.SetActive(true);

        // Clients only freeze the door; the server writes the final angle.
        if (Unity.Netcode.NetworkManager.Singleton.IsServer)
        {
            var doorFinalRotation = door.transform.localEulerAngles;
            if (startOpen)
            {
                doorFinalRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorFinalRotation, door.MinAngle);
            }
            else
            {
                doorFinalRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorFinalRotation, door.MaxAngle);
            }
            door.transform.localEulerAngles = doorFinalRotation;
        }        
    }

    public override void StateHide()
    {
        door.gameObject.SetActive(false);
    }

    public override void StateInteractable()
    {
        // The setup runs as a coroutine so part of it can wait for physics steps.
        StartCoroutine(InteractableDelayed());
    }

    IEnumerator InteractableDelayed()
    {
        door.enabled = true;
        foreach (var grab in doorGrabs)
        {
            grab.enabled = true;
        }
        door.gameObject.SetActive(true);

        // The server-side unlatch and repositioning happen only after two fixed physics steps have
        // passed since the door object was activated.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        if (Unity.Netcode.NetworkManager.Singleton.IsServer)
        {
            door.OnDoorUnLatched();

            var doorStartRotation = door.transform.localEulerAngles;
            if (startOpen)
            {
                // The starting pose is the opposite end from the target in FixedUpdate: MaxAngle
                // for a door that starts open, MinAngle for one that starts closed.
                doorStartRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorStartRotation, door.MaxAngle);
            }
            else
            {
                doorStartRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorStartRotation, door.MinAngle);
            }
            door.transform.localEulerAngles = doorStartRotation;
            // Only the server releases the rigidbody. On clients it keeps whatever kinematic
            // setting it had before.
            door.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    public override void StateVisible()
    {
        door.GetComponent<Rigidbody>().isKinematic = true;
        door.enabled = false;
        foreach (var grab in doorGrabs)
        {
            grab.enabled = false;
        }
        door.gameObject.SetActive(true);

        // StateVisible sets the same start angle as InteractableDelayed, but it keeps the door
        // kinematic and its grabs disabled.
        if (Unity.Netcode.NetworkManager.Singleton.IsServer)
        {
            var doorStartRotation = door.transform.localEulerAngles;
            if (startOpen)
            {  
                doorStartRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorStartRotation, door.MaxAngle);
            }
            else
            {
                doorStartRotation = InteractionExtensions.ReturnThisOnAxis(door.Axis, doorStartRotation, door.MinAngle);
            }
            door.transform.localEulerAngles = doorStartRotation;
        }
    }

    protected override void SetInteractionType()
    {
        intType = InteractableType.Door;

        if (!door.GetComponent<SetInteractableType>())
        {
            door.gameObject.AddComponent<SetInteractableType>().type = intType;
        }
    }
}
