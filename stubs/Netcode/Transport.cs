// Stand-in for Unity's Netcode for GameObjects transports (Unity.Netcode NetworkTransport and
// Unity.Netcode.Transports.UTP UnityTransport); not the real package. It keeps the address or the
// relay protocol it is given and opens no socket.
using System;
using Unity.Networking.Transport.Relay;
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkTransport : MonoBehaviour { }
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
        }

        public ConnectionAddressData ConnectionData = new ConnectionAddressData { Address = "127.0.0.1", Port = 7777 };
        public ProtocolType Protocol { get; private set; }

        public void SetConnectionData(string ipv4Address, ushort port, string listenAddress = null)
        {
            ConnectionData = new ConnectionAddressData { Address = ipv4Address, Port = port };
        }

        public RelayServerData RelayServerData { get; private set; }
        public void SetRelayServerData(RelayServerData serverData) { RelayServerData = serverData; Protocol = ProtocolType.RelayUnityTransport; }
    }
}
