// Stand-in for Unity Relay (Unity Gaming Services) models and for Unity Transport's RelayServerData; not the real products.
using System;
using Unity.Services.Relay.Models;

namespace Unity.Services.Relay.Models
{
    public class Allocation
    {
        public Allocation(Guid allocationId) { AllocationId = allocationId; }
        public Guid AllocationId { get; }
    }

    public class JoinAllocation { }
}

namespace Unity.Networking.Transport.Relay
{
    // The transport stand-in keeps this and opens no socket, so it holds nothing more.
    public struct RelayServerData
    {
        public RelayServerData(Allocation allocation, string connectionType) { }
        public RelayServerData(JoinAllocation allocation, string connectionType) { }
    }
}
