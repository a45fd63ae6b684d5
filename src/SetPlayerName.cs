/*
 * Labels each networked player with its logged-in name as seen by other clients. The owner hides
 * its own label, while each non-owner asks the server, which looks the name up by the object's
 * owner id and sends it back to that requesting client alone.
 */
using Unity.Netcode;
using System.Linq;
using TMPro;
public class SetPlayerName : NetworkBehaviour
{

    public TextMeshProUGUI playerNameLabel;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        if(IsOwner)
        {
            playerNameLabel.enabled = false;
            return;
        }
        GetPlayerNameServerRpc(NetworkManager.LocalClientId);
    }

    [ServerRpc(RequireOwnership = false)]
    void GetPlayerNameServerRpc(ulong senderID)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }
        string playerName = NetGameManager.S.netPlayers.Values.ToList().Find(x => x.netID == OwnerClientId).loggedUserName;
        SetPlayerNameTextClientRpc(playerName,RpcHelper.OnlyOnClient(senderID));
    }
    [ClientRpc]
    private void SetPlayerNameTextClientRpc(string name, ClientRpcParams clientRpcParams)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) { return; }
        playerNameLabel.text = name;
    }
}
