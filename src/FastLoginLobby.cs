/*
 * When fastLogIn is set, writes the Medic role into this player's lobby data and, once that
 * succeeds, applies the role locally and starts the game.
 */
using static SAIM;
using UnityEngine;

public class FastLoginLobby : MonoBehaviour
{
    void Start()
    {
        if (!S.fastLogIn)
            return;

        S.TORVAVOLobby.UpdateThisPlayerLobbyData(false, S.TORVAVOLobby.playerRolKey, ((int)TORVAVOPlayerManager.PlayerRol.Medic).ToString(), OnChangePlayerRolValueSuccess, null);
    }

    private void OnChangePlayerRolValueSuccess(string rolValue)
    {
        // The role comes back as its integer value written as a string.
        S.TORVAVOPlayer.SetPlayerRol((TORVAVOPlayerManager.PlayerRol)int.Parse(rolValue));
        S.TORVAVOLobby.StartGame(null, null);
    }
}
