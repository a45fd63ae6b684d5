// Stand-in for Unity's Netcode for GameObjects (Unity.Netcode NetworkBehaviour); not the real
// package. It declares no Awake/Start/Update (game subclasses declare their own): everything is read
// live from its NetworkObject and the NetworkManager. Its NetworkVariables and NetworkLists are found
// by reflection when the object spawns, as the real package does.
using System;
using System.Reflection;
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] NetworkObject networkObject;

        public NetworkObject NetworkObject
        {
            get
            {
                if (!networkObject && gameObject != null) networkObject = GetComponentInParent<NetworkObject>(true);
                return networkObject;
            }
        }
        public bool HasNetworkObject => NetworkObject != null;
        public NetworkManager NetworkManager => HasNetworkObject ? NetworkObject.NetworkManager : NetworkManager.Singleton;

        public bool IsServer => NetworkManager != null && NetworkManager.IsListening && NetworkManager.IsServer;
        public bool IsOwner => HasNetworkObject && NetworkObject.IsOwner;
        public bool IsSpawned => HasNetworkObject && NetworkObject.IsSpawned;
        public ulong OwnerClientId => HasNetworkObject ? NetworkObject.OwnerClientId : 0;

        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
        public virtual void OnGainedOwnership() { }
        public virtual void OnLostOwnership() { }

        public virtual void OnDestroy() { }

        internal void BindVariables()
        {
            for (Type t = GetType(); t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(NetworkVariableBase).IsAssignableFrom(f.FieldType) && f.GetValue(this) is NetworkVariableBase v)
                        v.Initialize(this, f.Name);
        }
    }
}
