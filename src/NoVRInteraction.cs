/*
 * Lets a player without VR interact with HurricaneVR objects through the camera's centre ray,
 * using mouse or touch clicks. Update turns clicks into flags and moves the held item. FixedUpdate
 * resets the dot, take and drop prompt icons, drops the item on right-click, then raycasts and
 * sends each hit to a handler chosen by its SetInteractableType. The handlers show prompts and, on
 * a click, grab, socket, press or toggle the target. The held item is kept in the grabed fields
 * and published through grabedItem, which the owner writes so other clients freeze the same
 * rigidbody. Doors and drawers are toggled through server RPCs.
 */
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.HandPoser;
using HurricaneVR.Framework.Core.Utils;
using HurricaneVR.Framework.Shared;
using MultiplayerKitForHVR.General;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Collections.Generic;


public class NoVRInteraction : NetworkBehaviour
{
    /// <summary>
    /// Prompt icons. FixedUpdate shows dot and hides take and drop each physics step, so they only
    /// change when a handler sees a usable target in that step.
    /// </summary>
    public GameObject dot;
    public GameObject take;
    public GameObject drop;
    public Transform cam;
    public Transform grabPivot;
    public GraphicRaycaster canvasRaycaster;
    public List<RaycastResult> list;
    public Vector2 screenPoint;
    public LayerMask interactionsLayerMask;
    /// <summary>
    /// Maximum ray length, in world units, for the interaction raycast.
    /// </summary>
    public float distance = 10f;

    /// <summary>
    /// Null when nothing is held. grabedRB and grabedPoint are cached from this item in GrabItem.
    /// </summary>
    private HVRGrabbable grabed;
    private Rigidbody grabedRB;
    private HVRPosableGrabPoint grabedPoint;
    /// <summary>
    /// Only the owner may write this value; every client can read it. It holds default when nothing
    /// is held.
    /// </summary>
    public NetworkVariable<NetworkObjectReference> grabedItem = new NetworkVariable<NetworkObjectReference>(
        default,
        NetworkVariableReadPermission.Everyone,
        NetworkVariableWritePermission.Owner);

    /// <summary>
    /// Kept as flags because wasPressedThisFrame is per rendered frame, while FixedUpdate may run
    /// zero or several times in a frame. The press is held until the next physics step uses it and
    /// clears it.
    /// </summary>
    bool mouseLeftDown;
    bool mouseRightDown;
    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        // Only non-owners subscribe, because the owner already sets kinematic locally in GrabItem
        // and ReleaseItem.
        if (!IsOwner)
            grabedItem.OnValueChanged += GrabedItem_OnValueChanged;

    }
    private void GrabedItem_OnValueChanged(NetworkObjectReference previousValue, NetworkObjectReference newValue)
    {
        // TryGet fails for a default reference. A first grab therefore only freezes the new item,
        // and a release, which writes default, only unfreezes the previous one.
        if(previousValue.TryGet(out NetworkObject _Previous, NetworkManager))
            SetKinematic(_Previous.GetComponentInChildren<Rigidbody>(), false);

        if (newValue.TryGet(out NetworkObject _New, NetworkManager))
            SetKinematic(_New.GetComponentInChildren<Rigidbody>(), true);
    }
    private void Update()
    {
        if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame)
        {
            mouseLeftDown = true;
        }
        if (Mouse.current != null && Mouse.current.rightButton.wasPressedThisFrame)
        {
            mouseRightDown = true;
        }

        // Runs every rendered frame so the held item follows grabPivot smoothly. SetKinematic
        // returns early when the body is already kinematic, so the repeated call only acts if the
        // body was made non-kinematic since.
        if (grabed)
        {
            GrabedPosUpdate();
            SetKinematic(grabedRB, true);
        }    
    }

    /// <summary>
    /// Sets the same flag as a left mouse press, so a caller can trigger the click interaction
    /// without a mouse.
    /// </summary>
    public void SetTouchClick() => mouseLeftDown = true;

    private void FixedUpdate()
    {
        dot.SetActive(true);
        take.SetActive(false);
        drop.SetActive(false);

        // Releasing happens before the raycast. If both buttons are pressed in one step, the
        // handlers then see nothing held, and the left click can grab a hovered item straight
        // away.
        if (mouseRightDown)
        {
            ReleaseItem();
        }

        // Trigger colliders are included. RaycastAll returns hits in no guaranteed order and every
        // hit is handled, so a later hit can override the icons set by an earlier one, and one
        // click can act on several targets.
        RaycastHit[] hits = Physics.RaycastAll(cam.position, cam.forward, distance, interactionsLayerMask, QueryTriggerInteraction.Collide);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                // Looked up on parents so that a collider on a child object resolves to the marker
                // on its ancestor.
                SetInteractableType interactionType = hits[i].transform.GetComponentInParent<SetInteractableType>();
                if (interactionType)
                {
                    switch (interactionType.type)
                    {
                        case InteractableType.Grabable:
                            OnGrababble(hits[i]);
                            break;
                        case InteractableType.Door:
                            OnDoor(hits[i]);
                            break;
                        case InteractableType.Drawer:
                            OnDrawer(hits[i]);
                            break;
                        case InteractableType.Socket:
                            OnSocket(hits[i]);
                            break;
                        case InteractableType.HVRSocket:
                            OnHVRSocket(hits[i]);
                            break;
                        case InteractableType.Button:
                            OnButton(hits[i]);
                            break;
                        case InteractableType.Direct:
                            OnDirect(hits[i]);
                            break;
                    }
                }
            }

        }

        // Clearing the flags here means one click is used by at most one physics step.
        mouseLeftDown = false;
        mouseRightDown = false;
    }

    /// <summary>
    /// When an item is held and the socket accepts it, shows drop, hovers the item and on click
    /// moves it into the socket. When nothing is held and the socket allows removal of its current
    /// item, shows take and on click pulls that item out and holds it.
    /// </summary>
    void OnHVRSocket(RaycastHit hit)
    {
        NetworkedSocketScript _hvrSocket = hit.transform.GetComponent<NetworkedSocketScript>();

        if (_hvrSocket)
        {
            if (grabed)
            {
                if (_hvrSocket.CanGrab(grabed))
                {
                    dot.SetActive(false);
                    take.SetActive(false);
                    drop.SetActive(true);
                    _hvrSocket.Hover(grabed);

                    if (mouseLeftDown)
                    {
                        // Kept in a local because ReleaseItem sets grabed to null before the
                        // socket needs the item.
                        HVRGrabbable _grabbable = grabed;
                        ReleaseItem();
                        _hvrSocket.TryGrab(_grabbable, false, false);
                    }
                }
            }
            else if (_hvrSocket.CanGrabbableBeRemoved(null))
            {
                if (_hvrSocket.GrabbedTarget)
                {
                    dot.SetActive(false);
                    take.SetActive(true);
                    drop.SetActive(false);

                    if (mouseLeftDown)
                    {
                        HVRGrabbable _grabbable = _hvrSocket.GrabbedTarget;
                        // The socket lets go before GrabItem takes ownership and makes the item
                        // kinematic.
                        _hvrSocket.ForceRelease();
                        GrabItem(_grabbable);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows take for an enabled DirectInteractionTrigger and activates its non-VR interaction on
    /// click.
    /// </summary>
    void OnDirect(RaycastHit hit)
    {
        DirectInteractionTrigger _interactHVR = hit.transform.GetComponent<DirectInteractionTrigger>();
        if (_interactHVR && _interactHVR.enabled)
        {
            dot.SetActive(false);
            take.SetActive(true);
            drop.SetActive(false);

            if (mouseLeftDown)
            {
                _interactHVR.NoVRActivateInteraction();
            }
        }
    }
    /// <summary>
    /// On click, moves the button's local position to EndPosition along its axis only, keeping the
    /// other two coordinates. Negative axes use the same component. For example, Axis Y with
    /// EndPosition (0,-0.02,0) and localPosition (0.1,0,0.3) gives (0.1,-0.02,0.3).
    /// </summary>
    void OnButton(RaycastHit hit)
    {
        HVRPhysicsButton _interactHVR = hit.transform.GetComponent<HVRPhysicsButton>();
        if (_interactHVR && _interactHVR.enabled)
        {
            dot.SetActive(false);
            take.SetActive(false);
            drop.SetActive(true);

            if (mouseLeftDown)
            {
                switch (_interactHVR.Axis)
                {         
                    case HVRAxis.X:
                    case HVRAxis.XNegative:
                            _interactHVR.transform.localPosition = new Vector3(_interactHVR.EndPosition.x,
                                _interactHVR.transform.localPosition.y, _interactHVR.transform.localPosition.z);
                        break;
                    case HVRAxis.Y:
                    case HVRAxis.YNegative:
                            _interactHVR.transform.localPosition = new Vector3(_interactHVR.transform.localPosition.x,
                                _interactHVR.EndPosition.y, _interactHVR.transform.localPosition.z);
                        break;
                    case HVRAxis.Z:
                    case HVRAxis.ZNegative:
                            _interactHVR.transform.localPosition = new Vector3(_interactHVR.transform.localPosition.x,
                                _interactHVR.transform.localPosition.y, _interactHVR.EndPosition.z);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Needs a NetworkChangeOwnership on the item or a parent, and skips items whose InUse flag is
    /// set. Clicking grabs the item; clicking the item already held re-runs GrabItem on it.
    /// </summary>
    void OnGrababble(RaycastHit hit)
    {
        HVRGrabbable _interactHVR = hit.transform.GetComponent<HVRGrabbable>();
        if (_interactHVR && _interactHVR.enabled && 
            !_interactHVR.GetComponentInParent<NetworkChangeOwnership>().InUse.Value)
        {
            dot.SetActive(false);
            take.SetActive(true);
            drop.SetActive(false);

            if (mouseLeftDown)
            {
                GrabItem(_interactHVR);
            }
        }
    }
    /// <summary>
    /// The door is found on a parent of the hit collider. The click passes the nearest parent
    /// NetworkObject to the server, which then looks for the door among its children.
    /// </summary>
    void OnDoor(RaycastHit hit)
    {
        HVRPhysicsDoor _interactHVR = hit.transform.GetComponentInParent<HVRPhysicsDoor>();
        if (_interactHVR && _interactHVR.enabled &&
            !_interactHVR.GetComponentInParent<NetworkChangeOwnership>().InUse.Value)
        {
            dot.SetActive(false);
            take.SetActive(true);
            drop.SetActive(false);

            if (mouseLeftDown)
            {
                InteractDoorServerRPC(_interactHVR.GetComponentInParent<NetworkObject>());
            }
        }
    }
    void OnDrawer(RaycastHit hit)
    {
        HVRPhysicsDrawer _interactHVR = hit.transform.GetComponentInParent<HVRPhysicsDrawer>();
        if (_interactHVR && _interactHVR.enabled &&
            !_interactHVR.GetComponentInParent<NetworkChangeOwnership>().InUse.Value)
        {
            dot.SetActive(false);
            take.SetActive(true);
            drop.SetActive(false);

            if (mouseLeftDown)
            {
                InteractDrawerServerRPC(_interactHVR.GetComponentInParent<NetworkObject>());
            }
        }
    }
    /// <summary>
    /// Acts only while an item is held and the InteractSocket accepts it. A click drops the item
    /// locally and then reports the interaction as done to the server.
    /// </summary>
    void OnSocket(RaycastHit hit)
    {
        if (grabed)
        {
            InteractSocket _interactHVR = hit.transform.GetComponent<InteractSocket>();
            if (_interactHVR && _interactHVR.CanIGrabThis(grabed))
            {
                dot.SetActive(false);
                take.SetActive(false);
                drop.SetActive(true);
                _interactHVR.ShowGizmoThisFrame();

                if (mouseLeftDown)
                {
                    ReleaseItem();
                    _interactHVR.myInteraction.InteractionDoneServerRpc(true, false);
                }
            }
        }
    }
    /// <summary>
    /// RequireOwnership is false so that any client can call it, and the body runs on the server.
    /// Calls OnDoorUnLatched, then sets only the door's Axis component of its local Euler angles:
    /// MinAngle if it counts as Opened, otherwise MaxAngle.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void InteractDoorServerRPC(NetworkObjectReference target)
    {
        if (target.TryGet(out NetworkObject _target))
        {
            HVRPhysicsDoor _door = _target.GetComponentInChildren<HVRPhysicsDoor>();
            if (_door)
            {
                Vector3 _InteractTargetPivotDestination = _door.transform.localEulerAngles;

                _door.OnDoorUnLatched();

                if (_door.Opened)
                    _InteractTargetPivotDestination = InteractionExtensions.ReturnThisOnAxis(_door.Axis, _InteractTargetPivotDestination, _door.MinAngle);
                else
                    _InteractTargetPivotDestination = InteractionExtensions.ReturnThisOnAxis(_door.Axis, _InteractTargetPivotDestination, _door.MaxAngle);

                _door.transform.localEulerAngles = _InteractTargetPivotDestination;
            }
        }
    }
    /// <summary>
    /// Runs on the server for any client. Resets ownership, makes the body kinematic while the
    /// local position is written, then makes it non-kinematic again. An Opened drawer goes to
    /// StartPosition, a closed one to EndPosition.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void InteractDrawerServerRPC(NetworkObjectReference target)
    {
        if (target.TryGet(out NetworkObject _target))
        {
            HVRPhysicsDrawer _drawer = _target.GetComponentInChildren<HVRPhysicsDrawer>();
            if (_drawer)
            {
                _drawer.GetComponentInChildren<NetworkChangeOwnership>().ResetOwnership();
                _drawer.GetComponentInChildren<Rigidbody>().isKinematic = true;

                if (_drawer.Opened)
                    _drawer.transform.localPosition = _drawer.StartPosition;
                else
                    _drawer.transform.localPosition = _drawer.EndPosition;

                _drawer.GetComponentInChildren<Rigidbody>().isKinematic = false;
            }
        }
    }
    /// <summary>
    /// With a grab point, first puts the item at the pivot and moves it back by the grab point's
    /// local offset, so the grab point lands on the pivot. It then rotates the item by the inverse
    /// of the grab point's rotation relative to the item, so the grab point's world rotation equals
    /// the pivot's. That rotation turns about the item's origin. Example: a grab point at local
    /// (0,0.1,0) places the item 0.1 along its own down direction from the pivot.
    /// </summary>
    void GrabedPosUpdate()
    {
        if (grabedPoint)
        {
            var localDelta = grabed.transform.InverseTransformPoint(grabedPoint.transform.position);
            grabed.transform.SetPositionAndRotation(grabPivot.position, grabPivot.rotation);
            grabed.transform.Translate(-localDelta, Space.Self);
            Quaternion q = Quaternion.Inverse(grabed.transform.rotation) * grabedPoint.transform.rotation;
            grabed.transform.rotation = grabed.transform.rotation * Quaternion.Inverse(q);
        }
        else
            grabed.transform.SetPositionAndRotation(grabPivot.position, grabPivot.rotation);
    }
    /// <summary>
    /// A different item already held loses ownership and is unfrozen first. grabedItem is not
    /// cleared for it because the new reference overwrites it below. Ownership is taken before the
    /// fields are cached and the reference is published.
    /// </summary>
    void GrabItem(HVRGrabbable grabbable)
    {
        if (grabed && grabed != grabbable)
        {
            grabed.GetComponent<NetworkChangeOwnership>().ResetOwnership();
            SetKinematic(grabed.GetComponent<Rigidbody>(), false);
        }
        grabbable.gameObject.GetComponent<NetworkChangeOwnership>().SetOwnership();
        grabed = grabbable;
        grabedPoint = grabed.GetComponentInChildren<HVRPosableGrabPoint>();
        grabedRB = grabed.GetComponent<Rigidbody>();
        grabedItem.Value = new NetworkObjectReference(grabed.gameObject);
        SetKinematic(grabedRB, true);
    }
    /// <summary>
    /// Does nothing when empty-handed. Otherwise it unfreezes the item, gives up ownership and
    /// clears the shared reference, so non-owners unfreeze their copy too.
    /// </summary>
    void ReleaseItem()
    {
        if (!grabed)
            return;

        SetKinematic(grabedRB, false);
        grabed.GetComponent<NetworkChangeOwnership>().ResetOwnership();

        grabed = null;
        grabedRB = null;
        grabedItem.Value = default;
    }
    /// <summary>
    /// Returns on a null body or when no change is needed. A kinematic body also stops detecting
    /// collisions, so a held item passes through things and cannot push them. ContinuousSpeculative
    /// is the continuous collision mode Unity supports on kinematic bodies.
    /// </summary>
    void SetKinematic(Rigidbody body, bool kinematic)
    {
        if (body == null || body.isKinematic == kinematic)
            return;

        body.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        body.isKinematic = kinematic;
        body.detectCollisions = !kinematic;
    }

}
