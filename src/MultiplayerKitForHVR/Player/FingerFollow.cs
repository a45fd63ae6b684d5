/*
 * On the owning client, makes this networked finger copy a matching finger in the local player
 * rig. OnNetworkSpawn builds a path from this object's hierarchy and looks it up under the object
 * tagged Player. Update then copies that finger's world position and rotation every frame.
 * Non-owners skip both steps.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Player
{
    public class FingerFollow : NetworkBehaviour
    {
        Transform followObject = null;
        public bool isLeft = false;

        public override void OnNetworkSpawn()
        {
            if (IsOwner)
            {
                string fingerPath = GetGameObjectPath(gameObject);
                // Throws if no object is tagged Player.
                followObject = GameObject.FindGameObjectWithTag("Player").transform.Find(fingerPath);
                if(followObject == null)
                {
                    Debug.LogError("Finger not found: " + gameObject.name);
                    Debug.LogError(GetGameObjectPath(gameObject));
                }

                if(GetComponent<Collider>() != null)
                {
                    // Turns off collisions between layers 22 and 8 for the whole scene, not only
                    // for this finger.
                    Physics.IgnoreLayerCollision(22, 8);
                }
            }
        }

        void Update()
        {
            if (!IsOwner || followObject == null)
            {
                return;
            }
            transform.position = followObject.position;
            transform.eulerAngles = followObject.eulerAngles;
        }


        /// <summary>
        /// Walks up the parents, prepending each name, and stops before the first ancestor whose
        /// name contains VRPlayer. For example, VRPlayer/Hand/Index/Tip with isLeft false gives
        /// "Physics RightHand/Hand/Index/Tip".
        /// </summary>
        public string GetGameObjectPath(GameObject obj)
        {
            string handName = "Physics RightHand";
            if(isLeft)
            {
                handName = "Physics LeftHand";
            }
            string path = "/" + obj.name;
            while (obj.transform.parent != null)
            {
                obj = obj.transform.parent.gameObject;
                if (obj.name.Contains("VRPlayer"))
                {
                    return handName + path;
                }
                path = "/" + obj.name + path;
            }
            // With no VRPlayer ancestor, the path includes the root's name.
            return handName + path;
        }
    }
}
