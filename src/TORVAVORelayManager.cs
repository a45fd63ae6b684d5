/*
 * Creates or joins a Unity Relay allocation and keeps the resulting RelayServerData, built for
 * DTLS transport, for later reads. The host side returns a join code and the client side returns
 * the server data.
 */
using System.Threading.Tasks;
using UnityEngine;

using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Networking.Transport.Relay;

using Unity.Services.Relay;
using Unity.Services.Relay.Models;

public class TORVAVORelayManager : MonoBehaviour
{
    private RelayServerData relayServerData;


    [Tooltip("Those are just the client players appart form the host")]
    public int maxRelayPlayers = 3;
    private void Start()
    {

    }
    /// <summary>
    /// A relay service failure is logged and passed on to the caller.
    /// </summary>
    public async Task<string> CreateRelay()
    {
        string relayCode = null;
        try
        {
            // With the default of 3, the allocation allows four players in all, counting the host.
            Allocation allocation = await RelayService.Instance.CreateAllocationAsync(maxRelayPlayers);
            // The join code needs the allocation ID, so it is requested only after the allocation
            // succeeds. relayServerData is stored only after both calls succeed.
            relayCode = await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId);
            relayServerData = new RelayServerData(allocation,"dtls");
            
            

        }
        catch (RelayServiceException e)
        {
            Debug.Log(e);
            throw;
        }

        return relayCode;
    }


    public async Task<RelayServerData> JoinRelay(string joinCode)
    {

        try
        {

           
                print("Joining the relay with code: " + joinCode);
                JoinAllocation joinAllocation = await RelayService.Instance.JoinAllocationAsync(joinCode);
                relayServerData = new RelayServerData(joinAllocation, "dtls");
              
                return relayServerData;
               


        }
        catch (RelayServiceException e)
        {
            // A failed join is only logged; the method then returns whatever relayServerData
            // already held from an earlier create or join.
            Debug.Log(e);
        }
        return relayServerData;
       
      
    }

    public RelayServerData GetRelayServerData()
    {
        return relayServerData;
    }

}
