// Stand-in for Unity's Netcode for GameObjects (Unity.Netcode NetworkObject and
// NetworkObjectReference); not the real package. Spawning, despawning and ownership happen in this
// process and call the NetworkBehaviours' hooks at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    /// <summary>
    /// Holds the manager, id, owner and scene flag that the manager hands over on spawn. Then calls
    /// OnNetworkSpawn on the active NetworkBehaviours whose own NetworkObject it is, and runs their
    /// ownership and despawn hooks, logging each exception and storing it in Engine.Exceptions
    /// instead of letting it escape. NetworkObjectReference keeps only the id and resolves it
    /// through a manager's spawned table.
    /// </summary>
    public sealed class NetworkObject : MonoBehaviour
    {
        [NonSerialized] NetworkManager manager;
        [NonSerialized] List<NetworkBehaviour> behaviours;
        [field: NonSerialized] public ulong NetworkObjectId { get; private set; }
        [field: NonSerialized] public ulong OwnerClientId { get; private set; }
        [field: NonSerialized] public bool IsSpawned { get; private set; }
        [NonSerialized] internal bool IsSceneObject;

        public NetworkManager NetworkManager => manager ? manager : NetworkManager.Singleton;
        public bool IsOwner { get { var nm = NetworkManager; return nm != null && OwnerClientId == nm.LocalClientId; } }

        NetworkManager ServerManager(string action)
        {
            var nm = NetworkManager;
            if (nm == null || !nm.IsListening) throw new NotListeningException("NetworkManager is not listening, start a server or host before " + action);
            if (!nm.IsServer) throw new NotServerException("Only server can " + action);
            return nm;
        }

        /// <summary>
        /// destroyWithScene is ignored here, unlike Netcode, where it decides whether the object is
        /// destroyed when its scene unloads.
        /// </summary>
        public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
        {
            var nm = ServerManager("spawn objects");
            if (IsSpawned) throw new SpawnStateException("Object is already spawned");
            nm.Spawn(this, clientId, true, false);
        }

        internal void OnSpawned(NetworkManager nm, ulong id, ulong owner, bool sceneObject)
        {
            manager = nm;
            NetworkObjectId = id;
            OwnerClientId = owner;
            IsSceneObject = sceneObject;
            IsSpawned = true;
            behaviours = GetComponentsInChildren<NetworkBehaviour>(true).Where(b => ReferenceEquals(b.NetworkObject, this)).ToList();
        }

        internal void InvokeNetworkSpawn()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!IsSpawned) break;
                if (!b || !b.gameObject.activeInHierarchy)
                {
                    Debug.LogWarning(b.GetType().Name + " is disabled! Netcode for GameObjects does not support spawning disabled NetworkBehaviours! The " + b.GetType().Name + " component was skipped during spawn!");
                    continue;
                }
                b.BindVariables();
                Guard(b.OnNetworkSpawn);
            }
        }

        internal void DespawnInternal()
        {
            if (!IsSpawned) return;
            IsSpawned = false;
            manager?.Despawned(this);
            foreach (var b in (behaviours ?? new List<NetworkBehaviour>()).ToArray()) Guard(b.OnNetworkDespawn);
        }

        public void ChangeOwnership(ulong newOwnerClientId)
        {
            var nm = ServerManager("change ownership");
            if (!IsSpawned) throw new SpawnStateException("Object is not spawned");
            if (!nm.IsKnownClient(newOwnerClientId))
            {
                Debug.LogWarning("The new owner " + newOwnerClientId + " is not a connected client; ownership of " + name + " is unchanged.");
                return;
            }
            ulong previous = OwnerClientId;
            if (previous == newOwnerClientId) return;
            OwnerClientId = newOwnerClientId;
            ulong local = nm.LocalClientId;
            foreach (var b in behaviours.ToArray())
            {
                if (previous == local) Guard(b.OnLostOwnership);
                if (newOwnerClientId == local) Guard(b.OnGainedOwnership);
            }
        }

        void OnDestroy()
        {
            if (IsSpawned) DespawnInternal();
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { Engine.Exceptions.Add(ex); Debug.LogException(ex); }
        }
    }

    public struct NetworkObjectReference
    {
        ulong networkObjectId;

        public NetworkObjectReference(NetworkObject networkObject)
        {
            if (ReferenceEquals(networkObject, null) || !networkObject) throw new ArgumentNullException(nameof(networkObject));
            if (!networkObject.IsSpawned) throw new ArgumentException("NetworkObjectReference can only be created from spawned NetworkObjects.");
            networkObjectId = networkObject.NetworkObjectId;
        }

        public NetworkObjectReference(GameObject gameObject)
        {
            if (ReferenceEquals(gameObject, null) || !gameObject) throw new ArgumentNullException(nameof(gameObject));
            var no = gameObject.GetComponent<NetworkObject>();
            if (no == null) throw new ArgumentException("Cannot create NetworkObjectReference from GameObject without a NetworkObject component.");
            this = new NetworkObjectReference(no);
        }

        public bool TryGet(out NetworkObject networkObject, NetworkManager networkManager = null)
        {
            networkManager = networkManager ? networkManager : NetworkManager.Singleton;
            networkObject = networkManager ? networkManager.FindSpawned(networkObjectId) : null;
            return networkObject != null;
        }

        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference(networkObject);
    }
}
