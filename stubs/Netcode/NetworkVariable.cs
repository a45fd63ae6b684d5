// Stand-in for Unity's Netcode for GameObjects (Unity.Netcode NetworkVariable, NetworkList and
// their permissions); not the real package. Values live in this process: a change raises
// OnValueChanged / OnListChanged at once, and a write the permission forbids throws as it does in Unity.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission { Everyone }
    public enum NetworkVariableWritePermission { Server, Owner }

    [Serializable]
    public abstract class NetworkVariableBase
    {
        public const NetworkVariableReadPermission DefaultReadPerm = NetworkVariableReadPermission.Everyone;
        public const NetworkVariableWritePermission DefaultWritePerm = NetworkVariableWritePermission.Server;

        public NetworkVariableWritePermission WritePerm;
        [NonSerialized] NetworkBehaviour behaviour;

        /// <summary>
        /// readPerm is dropped, and NetworkVariableReadPermission has only Everyone here, so every
        /// instance reads every value; Unity also offers Owner, which keeps the value from other
        /// clients.
        /// </summary>
        protected NetworkVariableBase(NetworkVariableReadPermission readPerm = DefaultReadPerm, NetworkVariableWritePermission writePerm = DefaultWritePerm)
        {
            WritePerm = writePerm;
        }

        [field: NonSerialized] public string Name { get; private set; }

        internal void Initialize(NetworkBehaviour networkBehaviour, string name) { behaviour = networkBehaviour; Name = name; }

        // Unbound (not yet spawned) or not running: anyone may write, as in Unity.
        protected void CheckWrite()
        {
            if (behaviour == null) return;
            var nm = behaviour.NetworkManager;
            if (nm == null || !nm.IsListening || !behaviour.IsSpawned) return;
            bool allowed = WritePerm == NetworkVariableWritePermission.Server ? nm.IsServer : nm.LocalClientId == behaviour.OwnerClientId;
            if (!allowed && !nm.IsServer && InServerRpcBody()) allowed = true;
            if (!allowed)
                throw new InvalidOperationException((WritePerm == NetworkVariableWritePermission.Server ? "Client" : "Only the owner") +
                    " is not allowed to write to this NetworkVariable (" + behaviour.GetType().Name + "." + Name + ", write permission " + WritePerm + ")");
        }

        // On a client, the server's part runs in this process too: a ServerRpc body called here stands
        // for the server's run, so its writes are the server's.
        static bool InServerRpcBody()
        {
            foreach (var frame in new StackTrace(false).GetFrames())
            {
                var a = frame.GetMethod()?.GetCustomAttribute<RpcAttribute>(true);
                if (a is ServerRpcAttribute || a != null && a.Target == SendTo.Server) return true;
            }
            return false;
        }
    }

    [Serializable]
    public class NetworkVariable<T> : NetworkVariableBase
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);
        [NonSerialized] public OnValueChangedDelegate OnValueChanged;

        [SerializeField] T m_InternalValue;

        public NetworkVariable(T value = default, NetworkVariableReadPermission readPerm = DefaultReadPerm, NetworkVariableWritePermission writePerm = DefaultWritePerm)
            : base(readPerm, writePerm) => m_InternalValue = value;
        NetworkVariable() : this(default) { }

        public T Value
        {
            get => m_InternalValue;
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_InternalValue, value)) return;
                CheckWrite();
                T previous = m_InternalValue;
                m_InternalValue = value;
                OnValueChanged?.Invoke(previous, m_InternalValue);
            }
        }

        public override string ToString() => m_InternalValue?.ToString() ?? "null";
    }

    /// <summary>
    /// Unity's event also carries the change Type and the PreviousValue; here a handler gets only
    /// Value and Index, so an Add and an index write look alike.
    /// </summary>
    public struct NetworkListEvent<T>
    {
        public T Value;
        public int Index;
    }

    /// <summary>
    /// Only Count, enumeration, Add and the indexer exist here; Unity's NetworkList also has
    /// Remove, RemoveAt, Insert, Clear, Contains and IndexOf.
    /// </summary>
    public class NetworkList<T> : NetworkVariableBase where T : unmanaged, IEquatable<T>
    {
        public delegate void OnListChangedDelegate(NetworkListEvent<T> changeEvent);
        [field: NonSerialized] public event OnListChangedDelegate OnListChanged;

        readonly List<T> list = new List<T>();

        public int Count => list.Count;
        public List<T>.Enumerator GetEnumerator() => list.GetEnumerator();

        public void Add(T item)
        {
            CheckWrite();
            list.Add(item);
            OnListChanged?.Invoke(new NetworkListEvent<T> { Index = list.Count - 1, Value = item });
        }

        public T this[int index]
        {
            get => list[index];
            set
            {
                CheckWrite();
                list[index] = value;
                OnListChanged?.Invoke(new NetworkListEvent<T> { Index = index, Value = value });
            }
        }
    }
}
