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
    public enum NetworkVariableReadPermission { Everyone, Owner }
    public enum NetworkVariableWritePermission { Server, Owner }

    [Serializable]
    public abstract class NetworkVariableBase : IDisposable
    {
        public const NetworkVariableReadPermission DefaultReadPerm = NetworkVariableReadPermission.Everyone;
        public const NetworkVariableWritePermission DefaultWritePerm = NetworkVariableWritePermission.Server;

        public NetworkVariableReadPermission ReadPerm;
        public NetworkVariableWritePermission WritePerm;
        [NonSerialized] NetworkBehaviour behaviour;
        [NonSerialized] bool dirty;

        protected NetworkVariableBase(NetworkVariableReadPermission readPerm = DefaultReadPerm, NetworkVariableWritePermission writePerm = DefaultWritePerm)
        {
            ReadPerm = readPerm;
            WritePerm = writePerm;
        }

        [field: NonSerialized] public string Name { get; private set; }
        protected NetworkBehaviour GetBehaviour() => behaviour;

        public void Initialize(NetworkBehaviour networkBehaviour) => Initialize(networkBehaviour, Name);
        internal void Initialize(NetworkBehaviour networkBehaviour, string name) { behaviour = networkBehaviour; Name = name; }

        public virtual void SetDirty(bool isDirty) => dirty = isDirty;
        public virtual bool IsDirty() => dirty;
        public virtual void ResetDirty() => dirty = false;

        public bool CanClientWrite(ulong clientId)
        {
            switch (WritePerm)
            {
                case NetworkVariableWritePermission.Owner: return behaviour == null || clientId == behaviour.OwnerClientId;
                default: return clientId == NetworkManager.ServerClientId;
            }
        }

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

        public virtual void Dispose() { }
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

        public virtual T Value
        {
            get => m_InternalValue;
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_InternalValue, value)) return;
                CheckWrite();
                T previous = m_InternalValue;
                m_InternalValue = value;
                SetDirty(true);
                OnValueChanged?.Invoke(previous, m_InternalValue);
            }
        }

        public override string ToString() => m_InternalValue?.ToString() ?? "null";
    }

    public struct NetworkListEvent<T>
    {
        public enum EventType : byte { Add, Insert, Remove, RemoveAt, Value, Clear, Full }
        public EventType Type;
        public T Value;
        public T PreviousValue;
        public int Index;
    }

    public class NetworkList<T> : NetworkVariableBase where T : unmanaged, IEquatable<T>
    {
        public delegate void OnListChangedDelegate(NetworkListEvent<T> changeEvent);
        [field: NonSerialized] public event OnListChangedDelegate OnListChanged;

        readonly List<T> list = new List<T>();

        public NetworkList() : this(null) { }
        public NetworkList(IEnumerable<T> values = default, NetworkVariableReadPermission readPerm = DefaultReadPerm, NetworkVariableWritePermission writePerm = DefaultWritePerm)
            : base(readPerm, writePerm)
        {
            if (values != null) list.AddRange(values);
        }

        void Changed(NetworkListEvent<T>.EventType type, int index, T value, T previous = default)
        {
            SetDirty(true);
            OnListChanged?.Invoke(new NetworkListEvent<T> { Type = type, Index = index, Value = value, PreviousValue = previous });
        }

        public int Count => list.Count;
        public int LastModifiedTick => 0;
        public List<T>.Enumerator GetEnumerator() => list.GetEnumerator();
        public bool Contains(T item) => list.Contains(item);
        public int IndexOf(T item) => list.IndexOf(item);

        public void Add(T item)
        {
            CheckWrite();
            list.Add(item);
            Changed(NetworkListEvent<T>.EventType.Add, list.Count - 1, item);
        }

        public void Insert(int index, T item)
        {
            CheckWrite();
            list.Insert(index, item);
            Changed(NetworkListEvent<T>.EventType.Insert, index, item);
        }

        public bool Remove(T item)
        {
            CheckWrite();
            int index = list.IndexOf(item);
            if (index < 0) return false;
            list.RemoveAt(index);
            Changed(NetworkListEvent<T>.EventType.Remove, index, item);
            return true;
        }

        public void RemoveAt(int index)
        {
            CheckWrite();
            T item = list[index];
            list.RemoveAt(index);
            Changed(NetworkListEvent<T>.EventType.RemoveAt, index, item);
        }

        public void Clear()
        {
            CheckWrite();
            list.Clear();
            Changed(NetworkListEvent<T>.EventType.Clear, 0, default);
        }

        public T this[int index]
        {
            get => list[index];
            set
            {
                CheckWrite();
                T previous = list[index];
                list[index] = value;
                Changed(NetworkListEvent<T>.EventType.Value, index, value, previous);
            }
        }
    }
}
