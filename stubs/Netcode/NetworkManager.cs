// Stand-in for Unity's Netcode for GameObjects (Unity.Netcode NetworkManager); not the real package.
// One process, no sockets: StartHost makes this machine the server and its own client (id 0), runs
// connection approval with the config's ConnectionData, spawns the loaded scenes' NetworkObjects and
// raises the connection callbacks. StartClient connects a client (id 1) to a server simulated in this
// process: approval runs here on the next frame, then the scene objects spawn as a server's sync would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    /// <summary>
    /// Exception types, the config, the client record and a manager that plays host, server or
    /// client in one process. CanStart clears the spawned and client tables, each Start method sets
    /// the role flags, and AddClient and SpawnSceneObjects route every spawn through Spawn, which
    /// numbers objects from 1. ShutdownInternal despawns everything, destroying what is not a scene
    /// object, and clears the flags in a finally block even if a despawn throws. The transport is
    /// only looked up and required; nothing is sent through it.
    /// </summary>
    public class NotServerException : Exception { public NotServerException(string message) : base(message) { } }
    public class NotListeningException : Exception { public NotListeningException(string message) : base(message) { } }
    public class SpawnStateException : Exception { public SpawnStateException(string message) : base(message) { } }

    [Serializable]
    public class NetworkConfig
    {
        public NetworkTransport NetworkTransport;
        public GameObject PlayerPrefab;
        public bool ConnectionApproval;
        public byte[] ConnectionData = new byte[0];
    }

    public class NetworkClient
    {
        internal NetworkManager manager;
        public ulong ClientId { get; internal set; }
        public NetworkObject PlayerObject { get; internal set; }
        public List<NetworkObject> OwnedObjects => manager == null ? new List<NetworkObject>() : manager.spawned.Values.Where(o => o && o.OwnerClientId == ClientId).ToList();
    }

    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;
        static NetworkManager singleton;
        public static NetworkManager Singleton => singleton;

        static NetworkManager() => Engine.OnReset += () => singleton = null;

        public NetworkConfig NetworkConfig = new NetworkConfig();

        public class ConnectionApprovalRequest
        {
            public byte[] Payload;
            public ulong ClientNetworkId;
        }
        public class ConnectionApprovalResponse
        {
            public bool Approved;
            public bool CreatePlayerObject;
            public bool Pending;
            public string Reason;
        }

        [field: NonSerialized] public Action<ConnectionApprovalRequest, ConnectionApprovalResponse> ConnectionApprovalCallback { get; set; }
        [field: NonSerialized] public event Action<ulong> OnClientConnectedCallback;
        [field: NonSerialized] public event Action<ulong> OnClientDisconnectCallback;

        [field: NonSerialized] public bool IsServer { get; private set; }
        [field: NonSerialized] public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        [field: NonSerialized] public bool IsListening { get; private set; }
        [field: NonSerialized] public bool IsConnectedClient { get; private set; }
        [field: NonSerialized] public ulong LocalClientId { get; private set; }

        [NonSerialized] internal readonly Dictionary<ulong, NetworkObject> spawned = new Dictionary<ulong, NetworkObject>();
        [NonSerialized] readonly Dictionary<ulong, NetworkClient> clients = new Dictionary<ulong, NetworkClient>();
        [NonSerialized] NetworkClient localClient;
        [NonSerialized] ulong nextObjectId;
        [NonSerialized] ConnectionApprovalResponse pendingApproval;
        [NonSerialized] bool connectPending, shuttingDown;

        public NetworkClient LocalClient => localClient ??= new NetworkClient { manager = this, ClientId = LocalClientId };

        void Awake()
        {
            if (!singleton) singleton = this;
        }

        void OnDestroy()
        {
            if (IsListening) Shutdown();
            if (ReferenceEquals(singleton, this)) singleton = null;
        }

        // Starting
        bool CanStart(string what)
        {
            if (IsListening || shuttingDown)
            {
                Debug.LogWarning("Cannot start " + what + " while an instance is already running");
                return false;
            }
            if (!singleton) singleton = this;
            if (NetworkConfig.NetworkTransport == null) NetworkConfig.NetworkTransport = GetComponent<NetworkTransport>();
            if (NetworkConfig.NetworkTransport == null)
            {
                Debug.LogError("No transport has been selected!");
                return false;
            }
            spawned.Clear(); clients.Clear(); nextObjectId = 0; localClient = null;
            return true;
        }

        public bool StartHost()
        {
            if (!CanStart("Host")) return false;
            IsServer = IsClient = IsListening = true;
            LocalClientId = ServerClientId;
            var response = new ConnectionApprovalResponse { Approved = true, CreatePlayerObject = NetworkConfig.PlayerPrefab != null };
            if (RunApproval(ServerClientId, ref response) && !response.Approved)
            {
                Debug.LogWarning("You cannot decline the host connection. The connection was automatically approved.");
                response.Approved = true;
            }
            AddClient(ServerClientId, response);
            IsConnectedClient = true;
            SpawnSceneObjects();
            OnClientConnectedCallback?.Invoke(ServerClientId);
            return true;
        }

        public bool StartServer()
        {
            if (!CanStart("Server")) return false;
            IsServer = IsListening = true;
            IsClient = false;
            LocalClientId = ServerClientId;
            SpawnSceneObjects();
            return true;
        }

        // The client joins a server that exists only in this process: it gets id 1, as the first
        // remote client of a real host would, and its connection is handled on the next frame.
        public bool StartClient()
        {
            if (!CanStart("Client")) return false;
            IsClient = IsListening = true;
            IsServer = false;
            LocalClientId = 1;
            connectPending = true;
            return true;
        }

        // Runs the approval callback when approval is on; false when it did not run.
        bool RunApproval(ulong clientId, ref ConnectionApprovalResponse response)
        {
            if (!NetworkConfig.ConnectionApproval)
            {
                if (ConnectionApprovalCallback != null)
                    Debug.LogWarning("A ConnectionApproval callback is defined but ConnectionApproval is disabled. In order to use ConnectionApproval it has to be explicitly enabled.");
                return false;
            }
            if (ConnectionApprovalCallback == null) return false;
            response = new ConnectionApprovalResponse();
            var request = new ConnectionApprovalRequest { Payload = (byte[])(NetworkConfig.ConnectionData ?? new byte[0]).Clone(), ClientNetworkId = clientId };
            ConnectionApprovalCallback(request, response);
            return true;
        }

        void Update()
        {
            if (connectPending)
            {
                connectPending = false;
                var response = new ConnectionApprovalResponse { Approved = true, CreatePlayerObject = NetworkConfig.PlayerPrefab != null };
                // A Pending response is kept and checked again on every frame with no time limit,
                // unlike Netcode, which drops a pending connection after
                // ClientConnectionBufferTimeout.
                if (RunApproval(LocalClientId, ref response) && response.Pending) { pendingApproval = response; return; }
                FinishClientConnect(response);
            }
            else if (pendingApproval != null && !pendingApproval.Pending)
            {
                var response = pendingApproval;
                pendingApproval = null;
                FinishClientConnect(response);
            }
        }

        void FinishClientConnect(ConnectionApprovalResponse response)
        {
            if (!IsListening) return;
            if (!response.Approved)
            {
                ulong id = LocalClientId;
                ShutdownInternal();
                OnClientDisconnectCallback?.Invoke(id);
                return;
            }
            AddClient(LocalClientId, response);
            IsConnectedClient = true;
            SpawnSceneObjects();
            OnClientConnectedCallback?.Invoke(LocalClientId);
        }

        void AddClient(ulong clientId, ConnectionApprovalResponse response)
        {
            var client = clientId == LocalClientId ? LocalClient : new NetworkClient { manager = this, ClientId = clientId };
            clients[clientId] = client;
            if (response.CreatePlayerObject && NetworkConfig.PlayerPrefab != null)
            {
                var no = Instantiate(NetworkConfig.PlayerPrefab).GetComponent<NetworkObject>();
                if (no == null) Debug.LogError("The player prefab has no NetworkObject on its root");
                else Spawn(no, clientId, true, false);
            }
        }

        void SpawnSceneObjects()
        {
            foreach (var no in FindObjectsByType<NetworkObject>(FindObjectsSortMode.None))
                if (!no.IsSpawned) Spawn(no, ServerClientId, false, true);
        }

        // Spawning
        internal void Spawn(NetworkObject no, ulong owner, bool asPlayer, bool sceneObject)
        {
            no.OnSpawned(this, ++nextObjectId, owner, sceneObject);
            spawned[no.NetworkObjectId] = no;
            if (asPlayer && clients.TryGetValue(owner, out var client)) client.PlayerObject = no;
            no.InvokeNetworkSpawn();
        }

        internal void Despawned(NetworkObject no)
        {
            spawned.Remove(no.NetworkObjectId);
            foreach (var c in clients.Values) if (ReferenceEquals(c.PlayerObject, no)) c.PlayerObject = null;
            if (localClient != null && ReferenceEquals(localClient.PlayerObject, no)) localClient.PlayerObject = null;
        }

        internal bool IsKnownClient(ulong clientId) => clientId == ServerClientId || clients.ContainsKey(clientId);
        internal NetworkObject FindSpawned(ulong id) => spawned.TryGetValue(id, out var no) && no ? no : null;

        // Stopping
        public void Shutdown(bool discardMessageQueue = false)
        {
            // discardMessageQueue is ignored and the shutdown happens at once within this call,
            // unlike Netcode, which finishes the shutdown later in the frame and may first flush
            // queued messages.
            if (!IsListening || shuttingDown) return;
            ShutdownInternal();
        }

        void ShutdownInternal()
        {
            shuttingDown = true;
            try
            {
                foreach (var no in spawned.Values.ToArray())
                {
                    if (ReferenceEquals(no, null) || !no.IsSpawned) continue;
                    bool destroy = !no.IsSceneObject;
                    no.DespawnInternal();
                    if (destroy && no) Destroy(no.gameObject);
                }
                spawned.Clear(); clients.Clear();
                connectPending = false; pendingApproval = null;
            }
            finally
            {
                IsServer = IsClient = IsListening = IsConnectedClient = false;
                shuttingDown = false;
            }
        }
    }
}
