/*
 * Shows the joined lobby during the game: its name, its code and a localized Public/Private label,
 * plus one instantiated label per lobby member. Init fills the lobby fields only when the local
 * player's connection is not Offline. InstantiateThisLobbyMembers rebuilds the member list from
 * scratch by destroying earlier labels first, and it gives each new label a back-reference to this
 * panel. Leaving is forwarded to the in-game lobby canvas controller.
 */
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Unity.Services.Lobbies;

public class InGameLobbyPanelController : MonoBehaviour
{

    #region Serialize Fields

    public InGameLobbyCanvasController llcc;

    [Header("LobbyData")]

    public TextMeshProUGUI lobbyNameText;
    public TextMeshProUGUI lobbyCodeText;
    public TextMeshProUGUI lobbyVisibilityText;

    [Header("LobbyMembersData")]

    public GameObject lobbyMemberLabelPrefab;

    public Transform lobbyMembersParent;

    #endregion

    #region Public Fields

    #endregion

    #region Private Fields

    /// <summary>
    /// Every label created by InstantiateMemberLabel, kept so that the next rebuild can destroy
    /// them.
    /// </summary>
    List<GameObject> instantiatedPlayerLabels = new List<GameObject>();

    #endregion

    #region Unity Callbacks

    #endregion

    #region Public Methods

    public void Init()
    {        
        // In Offline mode the lobby fields are skipped and keep whatever they showed before.
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection != TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            SetLobbyUIData();
        }
    }


    void SetLobbyUIData()
    {
        Lobby thisLobby = SAIM.S.TORVAVOLobby.GetJoinedLobby();

        lobbyNameText.text = thisLobby.Name;
        lobbyCodeText.text = thisLobby.LobbyCode;

        string visibility = "";

        if (thisLobby.IsPrivate)
        {
            visibility = "Private";
        }
        else
        {
            visibility = "Public";
        }

        // The visibility word is used as a key in the Lobby localization table, not as display
        // text.
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(lobbyVisibilityText.GetComponent<I2.Loc.Localize>(), TORVAVOLocalizationManager.localizationTables.Lobby, visibility);
    }

    public void InstantiateThisLobbyMembers()
    {
        ClearInstantiadedPlayerLabelsList();

        foreach (Player player in SAIM.S.TORVAVOLobby.GetJoinedLobby().Players)
        {
            InstantiateMemberLabel(player);
        }
    }

    void ClearInstantiadedPlayerLabelsList()
    {
        foreach (GameObject playerLabel in instantiatedPlayerLabels)
        {
            Destroy(playerLabel);
        }

        instantiatedPlayerLabels.Clear();
    }

    void InstantiateMemberLabel(Player player)
    {
        GameObject go = Instantiate(lobbyMemberLabelPrefab, lobbyMembersParent);

        InGameLobbyMemberLabelController pLabel = go.GetComponent<InGameLobbyMemberLabelController>();
        pLabel.parentController = this;

        pLabel.SetPlayerLabelValues(player);

        instantiatedPlayerLabels.Add(go);
    }

    public void LeaveLobby()
    {
        llcc.LeaveLobby();
    }

    #endregion

}
