/*
 * When S.fastLogIn is set, skips the main menu: it names the user EDITOR, sets the VR mode from
 * fastMode and hosts a lobby at once.
 */
using static SAIM;
using UnityEngine;

public class FastLogInMainMenu : MonoBehaviour
{
    void Start()
    {
        if (!S.fastLogIn)
            return;

        S.TORVAVOPlayer.SetLoggedUserName("EDITOR");
        S.TORVAVOPlayer.SetPlayerVRMode(S.fastMode);

        FindFirstObjectByType<MainMenuCanvasController>().StartHostingLobby(S.TORVAVOPlayer.GetPlayerInfo().loggedUserName, "Editor Lobby", true);
    }
}
