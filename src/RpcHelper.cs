/*
 * Builds ClientRpcParams that send a client RPC only to the given client id or ids, so a reply
 * reaches just those clients.
 */
using UnityEngine;
using Unity.Netcode;

public static class RpcHelper
{
    public static ClientRpcParams OnlyOnClient(ulong id)
    {
        return new ClientRpcParams
        {
            Send = new ClientRpcSendParams { TargetClientIds = new ulong[] { id } }
        };
    }

    public static ClientRpcParams OnlyOnClient(ulong[] idList)
    {
        return new ClientRpcParams
        {
            Send = new ClientRpcSendParams { TargetClientIds = idList }
        };
    }
}
