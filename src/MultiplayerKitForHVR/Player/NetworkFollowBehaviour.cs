/*
 * Makes a networked avatar part follow a matching part of the local player rig, on its owner only.
 * On spawn, the owner finds the object tagged Player and picks a child transform based on the
 * bodyType string. For hands, it also copies this object's renderer colour onto the local hand.
 * Each frame, the owner moves this object onto that transform. The body is offset vertically and
 * does not copy rotation, and the owner's own hand renderers are hidden.
 */
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Player
{
    public class NetworkFollowBehaviour : NetworkBehaviour
    {
        /// <summary>
        /// Must match one of the case labels exactly; any other value leaves FollowObject
        /// unassigned.
        /// </summary>
        [SerializeField] private string bodyType = "Body";
        /// <summary>
        /// Added to the camera's y only when bodyType is Body; for example, a camera at y 1.7 puts
        /// the body at 0.7.
        /// </summary>
        [SerializeField] private float BodyHeightOffset = -1;
        private Transform PlayerRig;
        public Transform FollowObject;
        private float yOffset;

        public override void OnNetworkSpawn()
        {
            if (IsOwner)
            {
                PlayerRig = GameObject.FindGameObjectWithTag("Player")?.transform;
                // Without a Player-tagged object, FollowObject is never set, and Update stops at
                // its PlayerRig check.
                if (PlayerRig == false)
                {
                    return;
                }

                switch (bodyType)
                {
                    case "Body":
                        FollowObject = PlayerRig.Find("PlayerController/CameraRig/FloorOffset/CameraScale/Camera");
                        // Body and Head follow the same camera; only Body gets the offset.
                        yOffset = BodyHeightOffset;
                        break;
                    case "Head":
                        FollowObject = PlayerRig.Find("PlayerController/CameraRig/FloorOffset/CameraScale/Camera");
                        break;
                    case "LeftHand":
                        FollowObject = PlayerRig.Find("Physics LeftHand/LeftHandModel/LeftHand");
                        // Gives the local hand this avatar hand's colour, on the root renderers
                        // when both have one, otherwise on the first child renderer of each.
                        if (FollowObject.GetComponent<Renderer>() != null && GetComponent<Renderer>() != null)
                        {
                            FollowObject.GetComponent<Renderer>().material.color =
                                GetComponent<Renderer>().material.color;
                        }
                        else if (FollowObject.GetComponentInChildren<Renderer>() != null)
                        {
                            FollowObject.GetComponentInChildren<Renderer>().material.color =
                                GetComponentInChildren<Renderer>().material.color;
                        }

                        break;
                    case "RightHand":
                        FollowObject = PlayerRig.Find("Physics RightHand/RightHandModel/Righthand");
                        if (FollowObject.GetComponent<Renderer>() != null && GetComponent<Renderer>() != null)
                        {
                            FollowObject.GetComponent<Renderer>().material.color =
                                GetComponent<Renderer>().material.color;
                        }
                        else if (FollowObject.GetComponentInChildren<Renderer>() != null)
                        {
                            FollowObject.GetComponentInChildren<Renderer>().material.color =
                                GetComponentInChildren<Renderer>().material.color;
                        }

                        break;
                    case "TeleportMarker":
                        FollowObject = PlayerRig.Find("TeleportMarker/TeleportMarker");
                        break;
                    default:
                        break;
                }

                if (GetComponent<Collider>() != null)
                {
                    // Prevent colliding with player, but still have collision with other objects
                    Physics.IgnoreLayerCollision(22, 8);
                }
            }
        }

        private void Update()
        {
            // Return if this instance is not owned by the local client.
            if (!IsOwner)
                return;

            // Keeps owners whose spawn found no rig inert.
            if (!PlayerRig)
            {
                return;
            }

            // Body copies position only, with the offset, and returns before rotation is copied.
            if (bodyType == "Body")
            {
                transform.position = new Vector3(FollowObject.position.x, FollowObject.position.y + yOffset,
                    FollowObject.position.z);
                return;
            }
            else if (bodyType is "LeftHand" or "RightHand")
            {
                // Make hands invisible for self
                if (gameObject.GetComponent<Renderer>() != null)
                {
                    // Repeats every frame, and only the first renderer found is disabled.
                    gameObject.GetComponent<Renderer>().enabled = false;
                }
                else if (gameObject.GetComponentInChildren<Renderer>() != null)
                {
                    gameObject.GetComponentInChildren<Renderer>().enabled = false;
                }
            }

            // Head, hands and TeleportMarker reach here and copy both world position and rotation.
            transform.position = FollowObject.position;
            transform.eulerAngles = FollowObject.eulerAngles;
        }
    }
}
