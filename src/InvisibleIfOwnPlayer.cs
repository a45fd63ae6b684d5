/*
 * On network spawn, deactivates this object on the owning instance only, so other clients still
 * see it.
 */
using UnityEngine;
using Unity.Netcode;

public class InvisibleIfOwnPlayer : NetworkBehaviour
{
    public override void OnNetworkSpawn()
    {
        
        if (IsOwner)
        {
            
            gameObject.SetActive(false);
        }
        
    }
}
