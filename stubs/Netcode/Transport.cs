// Stand-in for Unity's Netcode for GameObjects transports (Unity.Netcode NetworkTransport and
// Unity.Netcode.Transports.UTP UnityTransport); not the real package. It keeps the address or the
// relay data it is given and opens no socket.
using System;
using Unity.Networking.Transport.Relay;
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkTransport : MonoBehaviour
    {
        [field: NonSerialized] public bool IsStarted { get; private set; }
        public virtual bool StartServer() { IsStarted = true; return true; }
        public virtual bool StartClient() { IsStarted = true; return true; }
        public virtual void Shutdown() => IsStarted = false;
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : NetworkTransport
    {
        public enum ProtocolType { UnityTransport, RelayUnityTransport }

        [Serializable]
        public struct ConnectionAddressData
        {
            public string Address;
            public ushort Port;
            public string ServerListenAddress;
        }

        public ConnectionAddressData ConnectionData = new ConnectionAddressData { Address = "127.0.0.1", Port = 7777 };
        [SerializeField] ProtocolType protocol = ProtocolType.UnityTransport;
        RelayServerData relayServerData;

        public ProtocolType Protocol => protocol;

        public void SetConnectionData(string ipv4Address, ushort port, string listenAddress = null)
        {
            ConnectionData = new ConnectionAddressData { Address = ipv4Address, Port = port, ServerListenAddress = listenAddress };
        }

        public void SetRelayServerData(RelayServerData serverData)
        {
            relayServerData = serverData;
            protocol = ProtocolType.RelayUnityTransport;
        }

    }
}
