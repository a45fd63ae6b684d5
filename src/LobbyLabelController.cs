/*
 * A search-result row for one lobby that shows the lobby name and a localized status, then enables
 * either a join button or a reconnect button. The status comes from the lobby's game-start data
 * entry. A started lobby offers reconnect only to a user whose logged name is in the lobby's
 * slash-separated list of users present at start. Join requests go back to the search panel that
 * created the row.
 */
using I2.Loc;
using Unity.Services.Lobbies.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class LobbyLabelController : MonoBehaviour
{
    public SearchLobbiesPanelController parentController;

    public Lobby thisLabelLobby;
    public TextMeshProUGUI lobbyNametext;
    public TextMeshProUGUI lobbyStatusText;

    public GameObject joinButton;
    public GameObject reconnectButton;

    public void SetLobbyLabelValues(Lobby lobby)
    {
        thisLabelLobby = lobby;
        SetLabelUIData();
    }

    void SetLabelUIData()
    {
        // Both buttons are hidden first, and each branch then enables at most one of them.
        joinButton.SetActive(false);
        reconnectButton.SetActive(false);
        lobbyNametext.text = thisLabelLobby.Name;

        // Only exactly "0" counts as waiting, and any other value is treated as started; a missing
        // key makes the Data indexer throw.
        if (thisLabelLobby.Data[SAIM.S.TORVAVOLobby.lobbyGameStartKey].Value == "0")//Lobby state Waiting
        {
            SAIM.S.TORVAVOLocalization.SetLocalizeKey(lobbyStatusText.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.MainMenu, "LobbyStatusWaiting");
            joinButton.SetActive(true);
        }
        else //Lobby state Game_Started
        {
            SAIM.S.TORVAVOLocalization.SetLocalizeKey(lobbyStatusText.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.MainMenu, "LobbyStatusGameStarted");
            reconnectButton.SetActive(WasThisUserOnLobbyGameStart());
        }
    }

    bool WasThisUserOnLobbyGameStart()
    {
        bool isOn = false;

        foreach (string loggedName in OnLobbyGameStartedPLoggedUserList())
        {
            if (loggedName == SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName)
            {
                isOn = true;
                break;
            }
        }

        return isOn;
    }

    List<string> OnLobbyGameStartedPLoggedUserList()
    {
        // A value such as "userA/userB" becomes ["userA", "userB"]; the comparison in
        // WasThisUserOnLobbyGameStart is exact and case-sensitive.
        return thisLabelLobby.Data[SAIM.S.TORVAVOLobby.usersListOnStartKey].Value.Split("/").ToList();
    }

    public void JoinThisLobby()
    {
        parentController.JoinSelectedLobby(thisLabelLobby);
    }
}
