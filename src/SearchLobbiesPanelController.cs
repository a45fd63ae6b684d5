/*
 * Lists the lobbies found by a search as instantiated rows. SearchForLobbies destroys the previous
 * rows and passes the search field's text to the canvas controller. InstantiateSearchedLobbies
 * then appends one row per lobby, each linked back to this panel. Joining sends the logged user
 * name and the chosen lobby's Id to the canvas controller.
 */
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using TMPro;

public class SearchLobbiesPanelController : MainMenusPanel
{

    public GameObject lobbyLabelPrefab;

    public Transform lobbyLabelsParent;

    public TMP_InputField lobbySeachField;

    List<GameObject> instantiatedLobbyLabels = new List<GameObject>();

    public override void Init()
    {
        SearchForLobbies();
    }

    #region SearchLobbies

    public void SearchForLobbies()
    {
        // Clearing happens before the request because InstantiateSearchedLobbies only appends
        // rows.
        ClearInstantiadedLobbyLabelsList();
        mmcc.SearchForLobbies(lobbySeachField.text);
    }

    public void InstantiateSearchedLobbies(List<Lobby> lobbies)
    {
        foreach (Lobby lobby in lobbies)
        {
            InstantiateLobby(lobby);
        }
    }

    void ClearInstantiadedLobbyLabelsList()
    {
        foreach (GameObject lobbyLabel in instantiatedLobbyLabels)
        {
            Destroy(lobbyLabel);
        }

        instantiatedLobbyLabels.Clear();
    }


    void InstantiateLobby(Lobby lobby)
    {
        GameObject go = Instantiate(lobbyLabelPrefab, lobbyLabelsParent);

        LobbyLabelController labelController = go.GetComponent<LobbyLabelController>();

        // Set so that the row's join button can call JoinSelectedLobby.
        labelController.parentController = this;

        labelController.SetLobbyLabelValues(lobby);
       
        instantiatedLobbyLabels.Add(go);
    }

    public void JoinSelectedLobby(Lobby lobby)
    {
        mmcc.JoinSelectedLobby(SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName, lobby.Id);
    }


    #endregion

}
