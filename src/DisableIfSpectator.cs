/*
 * Each time this object is enabled, it turns itself off again if the local player's role is
 * Spectator.
 */
using UnityEngine;

public class DisableIfSpectator : MonoBehaviour
{
    private void OnEnable()
    {
        if(SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol == TORVAVOPlayerManager.PlayerRol.Spectator)
        {
            gameObject.SetActive(false);
            
        }
    }
}
