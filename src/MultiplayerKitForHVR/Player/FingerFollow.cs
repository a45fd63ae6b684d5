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
                string v_path = GetGameObjectPath(gameObject);
                followObject = GameObject.FindGameObjectWithTag("Player").transform.Find(v_path);
                if(followObject == null)
                {
                    Debug.LogError("Finger not found: " + gameObject.name);
                    Debug.LogError(GetGameObjectPath(gameObject));
                }

                if(GetComponent<Collider>() != null)
                {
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


        public string GetGameObjectPath(GameObject obj)
        {
            string v_path = "Physics RightHand";
            if(isLeft)
            {
                v_path = "Physics LeftHand";
            }
            string path = "/" + obj.name;
            while (obj.transform.parent != null)
            {
                obj = obj.transform.parent.gameObject;
                if (obj.name.Contains("VRPlayer"))
                {
                    return v_path + path;
                }
                path = "/" + obj.name + path;
            }
            return v_path + path;
        }
    }
}
