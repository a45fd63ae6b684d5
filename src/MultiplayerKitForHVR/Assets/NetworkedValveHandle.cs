/*
 * Hands this object to physics by clearing isKinematic on its Rigidbody.
 */
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Assets
{
    public class NetworkedValveHandle : MonoBehaviour
    {
        public void SetupRigidbody()
        {
            GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
