// Stand-in for Unity Relay (Unity Gaming Services) models and for Unity Transport's RelayServerData; not the real products.
using System;
using System.Collections.Generic;
using Unity.Networking.Transport.Relay;

namespace Unity.Services.Relay.Models
{
    public class RelayServer
    {
        public RelayServer(string ipV4, int port) { IpV4 = ipV4; Port = port; }
        public string IpV4 { get; }
        public int Port { get; }
    }

    public class RelayServerEndpoint
    {
        public enum NetworkOptions { Udp = 1, Tcp = 2 }
        public RelayServerEndpoint(string connectionType, NetworkOptions network, bool reliable, bool secure, string host, int port)
        {
            ConnectionType = connectionType; Network = network; Reliable = reliable; Secure = secure; Host = host; Port = port;
        }
        public string ConnectionType { get; }
        public NetworkOptions Network { get; }
        public bool Reliable { get; }
        public bool Secure { get; }
        public string Host { get; }
        public int Port { get; }
    }

    public class Allocation
    {
        public Allocation(Guid allocationId, List<RelayServerEndpoint> serverEndpoints, RelayServer relayServer, byte[] key, byte[] connectionData, byte[] allocationIdBytes, string region)
        {
            AllocationId = allocationId; ServerEndpoints = serverEndpoints; RelayServer = relayServer; Key = key;
            ConnectionData = connectionData; AllocationIdBytes = allocationIdBytes; Region = region;
        }
        public Guid AllocationId { get; }
        public List<RelayServerEndpoint> ServerEndpoints { get; }
        public RelayServer RelayServer { get; }
        public byte[] Key { get; }
        public byte[] ConnectionData { get; }
        public byte[] AllocationIdBytes { get; }
        public string Region { get; }
    }

    public class JoinAllocation
    {
        public JoinAllocation(Guid allocationId, List<RelayServerEndpoint> serverEndpoints, RelayServer relayServer, byte[] key, byte[] connectionData, byte[] allocationIdBytes, string region, byte[] hostConnectionData)
        {
            AllocationId = allocationId; ServerEndpoints = serverEndpoints; RelayServer = relayServer; Key = key;
            ConnectionData = connectionData; AllocationIdBytes = allocationIdBytes; Region = region; HostConnectionData = hostConnectionData;
        }
        public Guid AllocationId { get; }
        public List<RelayServerEndpoint> ServerEndpoints { get; }
        public RelayServer RelayServer { get; }
        public byte[] Key { get; }
        public byte[] ConnectionData { get; }
        public byte[] AllocationIdBytes { get; }
        public string Region { get; }
        public byte[] HostConnectionData { get; }
        // Stand-in extras (not in the real model): the host allocation this join allocation belongs to, and the code used.
        public Guid HostAllocationId { get; internal set; }
        public string JoinCode { get; internal set; }
    }

    public class Region
    {
        public Region(string id, string description) { Id = id; Description = description; }
        public string Id { get; }
        public string Description { get; }
    }

    public static class AllocationUtils
    {
        public static RelayServerData ToRelayServerData(this Allocation allocation, string connectionType) => new RelayServerData(allocation, connectionType);
        public static RelayServerData ToRelayServerData(this JoinAllocation allocation, string connectionType) => new RelayServerData(allocation, connectionType);
    }
}

namespace Unity.Networking.Transport.Relay
{
    using Unity.Services.Relay.Models;

    // Keeps the allocation it was built from; the transport stand-in reads what it needs from here.
    public struct RelayServerData
    {
        public RelayServerData(Allocation allocation, string connectionType) : this()
        {
            if (allocation == null) throw new ArgumentNullException(nameof(allocation));
            Init(connectionType, allocation.ServerEndpoints, allocation.RelayServer);
            Allocation = allocation;
            AllocationId = allocation.AllocationId;
            AllocationIdBytes = allocation.AllocationIdBytes;
            Key = allocation.Key;
            ConnectionData = allocation.ConnectionData;
            HostConnectionData = allocation.ConnectionData;
            HostAllocationId = allocation.AllocationId;
            IsHost = true;
        }

        public RelayServerData(JoinAllocation allocation, string connectionType) : this()
        {
            if (allocation == null) throw new ArgumentNullException(nameof(allocation));
            Init(connectionType, allocation.ServerEndpoints, allocation.RelayServer);
            JoinAllocation = allocation;
            AllocationId = allocation.AllocationId;
            AllocationIdBytes = allocation.AllocationIdBytes;
            Key = allocation.Key;
            ConnectionData = allocation.ConnectionData;
            HostConnectionData = allocation.HostConnectionData;
            HostAllocationId = allocation.HostAllocationId;
            IsHost = false;
        }

        void Init(string connectionType, List<RelayServerEndpoint> endpoints, RelayServer server)
        {
            string type = connectionType?.ToLowerInvariant();
            if (type != "udp" && type != "dtls" && type != "ws" && type != "wss")
                throw new ArgumentException($"Invalid connection type '{connectionType}'. Must be udp, dtls, ws or wss.", nameof(connectionType));
            RelayServerEndpoint ep = endpoints?.Find(e => e.ConnectionType == type);
            if (ep == null && server == null) throw new ArgumentException($"No endpoint for connection type '{connectionType}'.", nameof(connectionType));
            ConnectionType = type;
            IsSecure = type == "dtls" || type == "wss";
            IsWebSocket = type == "ws" || type == "wss";
            Host = ep?.Host ?? server.IpV4;
            Port = (ushort)(ep?.Port ?? server.Port);
        }

        public Allocation Allocation { get; private set; }
        public JoinAllocation JoinAllocation { get; private set; }
        public string ConnectionType { get; private set; }
        public bool IsSecure { get; private set; }
        public bool IsWebSocket { get; private set; }
        public bool IsHost { get; private set; }
        public string Host { get; private set; }
        public ushort Port { get; private set; }
        public Guid AllocationId { get; private set; }
        public Guid HostAllocationId { get; private set; }
        public byte[] AllocationIdBytes { get; private set; }
        public byte[] Key { get; private set; }
        public byte[] HMACKey => Key;
        public byte[] ConnectionData { get; private set; }
        public byte[] HostConnectionData { get; private set; }
        public bool IsValid => Allocation != null || JoinAllocation != null;
        public override string ToString() => IsValid ? $"RelayServerData({(IsHost ? "host" : "client")} {ConnectionType}://{Host}:{Port} allocation {AllocationId})" : "RelayServerData(empty)";
    }
}
