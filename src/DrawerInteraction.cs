/*
 * Drives a physics drawer whose interaction completes when it reaches the opposite end from where
 * it started. Awake finds the drawer, renames its object after this interaction and finds its grab
 * point. On the server, Update completes the interaction when the drawer reports Opened, or Closed
 * if startOpen is set. The state callbacks place the drawer at StartPosition or EndPosition and
 * toggle its physics and grabbing to match.
 */
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.Core;
using UnityEngine;

/// <summary>
/// Controls the behaviour of drawer objects.
/// </summary>
public class DrawerInteraction : Interaction
{
    public HVRPhysicsDrawer drawer;
    HVRGrabbable drawerGrab;

    public bool startOpen = false;

    protected override void Awake()
    {
        base.Awake();

        if (!drawer)
            drawer = GetComponentInChildren<HVRPhysicsDrawer>();
        // For example, an interaction object named "Cabinet" gives its drawer the name "Cabinet -
        // Drawer".
        drawer.gameObject.name = gameObject.name + " - Drawer";
        drawerGrab = drawer.gameObject.GetComponentInChildren<HVRGrabbable>();
    }

    void Update()
    {
        // The completion check runs only on the server, so one peer sends the RPC.
        if (!Unity.Netcode.NetworkManager.Singleton.IsServer)
            return;

        if (actualState.Value == State.Interactable)
        {
            // The check runs only while the state is Interactable, so a drawer left open after
            // completion sends nothing more.
            if (startOpen && drawer.Closed)
            {
                InteractionDoneServerRpc(true);
            }
            else if (!startOpen && drawer.Opened)
            {
                InteractionDoneServerRpc(true);
            }
        }
    }

    public override void StateDone()
    {
        drawer.GetComponent<Rigidbody>().isKinematic = true;
        drawer.enabled = false;
        drawerGrab.enabled = false;
        drawer.gameObject.SetActive(true);
        // The done pose is the end the drawer was meant to reach: StartPosition if it started
        // open, EndPosition if it started closed.
        if (startOpen)
            drawer.transform.localPosition = drawer.StartPosition;
        else
            drawer.transform.localPosition = drawer.EndPosition;
    }

    public override void StateHide()
    {
        drawer.gameObject.SetActive(false);
    }

    public override void StateInteractable()
    {
        drawer.GetComponent<Rigidbody>().isKinematic = false;
        drawer.enabled = true;
        drawerGrab.enabled = true;
        drawer.gameObject.SetActive(true);
        // Interactable and Visible both place the drawer at its starting end. They differ only in
        // whether physics and grabbing are enabled.
        if (startOpen)
            drawer.transform.localPosition = drawer.EndPosition;
        else
            drawer.transform.localPosition = drawer.StartPosition;
    }

    public override void StateVisible()
    {
        drawer.GetComponent<Rigidbody>().isKinematic = true;
        drawer.enabled = false;
        drawerGrab.enabled = false;
        drawer.gameObject.SetActive(true);
        if (startOpen)
            drawer.transform.localPosition = drawer.EndPosition;
        else
            drawer.transform.localPosition = drawer.StartPosition;
    }

    protected override void SetInteractionType()
    {
        intType = InteractableType.Drawer;

        if (!drawer.GetComponent<SetInteractableType>())
        {
            drawer.gameObject.AddComponent<SetInteractableType>().type = intType;
        }
    }
}
