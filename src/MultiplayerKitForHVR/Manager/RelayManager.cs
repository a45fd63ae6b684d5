using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Networking.Transport.Relay;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using UnityEngine;

namespace MultiplayerKitForHVR.Manager
{
    /// <summary>
    /// What the host hands on after allocating a relay: the code that clients type to join it.
    /// </summary>
    public struct RelayHostData
    {
        public string JoinCode;
    }

    /// <summary>
    /// Puts the network manager's transport on a Unity Relay allocation, as host or as client.
    /// </summary>
    public class RelayManager : MonoBehaviour
    {
        [SerializeField] private int maxConnections = 3;
        [SerializeField] private bool relayEnabled = true;

        public bool IsRelayEnabled => relayEnabled && Transport != null;

        private UnityTransport Transport => NetworkManager.Singleton ? NetworkManager.Singleton.GetComponent<UnityTransport>() : null;

        public async Task<RelayHostData> SetupRelay()
        {
            Allocation allocation = await RelayService.Instance.CreateAllocationAsync(maxConnections);
            RelayHostData data = new RelayHostData { JoinCode = await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId) };
            Transport.SetRelayServerData(new RelayServerData(allocation, "dtls"));
            return data;
        }

        public async Task JoinRelay(string joinCode)
        {
            JoinAllocation allocation = await RelayService.Instance.JoinAllocationAsync(joinCode);
            Transport.SetRelayServerData(new RelayServerData(allocation, "dtls"));
        }
    }
}
