/*
 * Colours a networked player's renderers by that player's role. On spawn, each copy asks the
 * server for its owner's role. The server finds the owner in NetGameManager.S.netPlayers by
 * network id and targets its reply at the asking client, which stores the role and applies the
 * matching material. The role-to-material table is built in Awake from the inspector array.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public partial class SAIPlayerRolBasedMaterialController : NetworkBehaviour
{
    Dictionary<TORVAVOPlayerManager.PlayerRol, Material> rolBasedMaterialsDict = new Dictionary<TORVAVOPlayerManager.PlayerRol, Material>();

    [System.Serializable]
    public struct RolAndMaterial
    {
        public TORVAVOPlayerManager.PlayerRol rol;
        public Material material;
    }
    
    public RolAndMaterial[] rolsAndMaterials;

    public Renderer[] playerDyeableRenderers;

    private TORVAVOPlayerManager.PlayerRol currentRol;

    private void Awake()
    {
        foreach (RolAndMaterial rm in rolsAndMaterials)
        {
            // Dictionary.Add throws if two entries share a role.
            rolBasedMaterialsDict.Add(rm.rol, rm.material);
        }
    }

    public override void OnNetworkSpawn()
    {   
        AskForRolServerRpc(NetworkManager.LocalClientId,OwnerClientId);
    }

    /// <summary>
    /// Ownership is not required, so every client's copy of a player can ask for that player's
    /// role.
    /// </summary>
    [ServerRpc (RequireOwnership =false)]
    void AskForRolServerRpc(ulong localClientId, ulong ownerID)
    {
        TORVAVOPlayerManager.PlayerRol r = NetGameManager.S.netPlayers.Values.ToList().Find(p => p.netID == ownerID).rol;

        // The reply is addressed through RpcHelper.OnlyOnClient with the asking client's id.
        SetRolClientRpc(r, RpcHelper.OnlyOnClient(localClientId));
    }

    [ClientRpc]
    void SetRolClientRpc(TORVAVOPlayerManager.PlayerRol rol, ClientRpcParams clientRpcParams = default)
    {
        currentRol = rol;
        SetMaterial(rol);
    }

    // METODOS FUNCIONALIDAD CAMBIO MATERIAL -----

    public void SetMaterial(TORVAVOPlayerManager.PlayerRol rol)
    {
        foreach (Renderer renderer in playerDyeableRenderers)
        {
            // Assigning .material gives each renderer its own material instance set from the
            // role's material; a role missing from the table throws here.
            renderer.material = rolBasedMaterialsDict[rol];
        }
    }

}
