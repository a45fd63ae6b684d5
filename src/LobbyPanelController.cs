/*
 * Drives the pre-game lobby screen for the joined lobby: name, code, visibility, exercise number,
 * member rows, role dropdown, ready indicator and voice-chat mute icon. Init must run first,
 * because it caches the dropdown component that SetRolDropdownValue uses, builds the role options
 * and shows the host-only buttons. The exercise selection and voice-chat windows start hidden and
 * are opened on demand. Handlers for kicking, leaving, starting, readiness and role changes are
 * forwarded unchanged to the lobby canvas controller.
 */
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;
using static TORVAVOPlayerManager;

public class LobbyPanelController : MonoBehaviour
{

    #region Serialize Fields

    public LobbyCanvasController lcc;

    [Header("LobbyData")]

    public TextMeshProUGUI lobbyNameText;
    public TextMeshProUGUI lobbyCodeText;
    public TextMeshProUGUI lobbyVisibilityText;
    public TextMeshProUGUI lobbyExerciseText;

    public GameObject startGameBtn;
    public GameObject changeExerciseBtn;

    public GameObject playerReadyButton;
    public GameObject playerReadyIcon;

    [Header("LobbyMembersData")]

    public GameObject lobbyMemberLabelPrefab;

    public Transform lobbyMembersParent;

    [Header("Windows")]

    public LobbyExerciseSelectionlWindowController ESWC;
    public VoiceChatMenuController VCMC;

    [Header("RolSettgins")]

    public LocalizeDropdown rolSelector;
    /// <summary>
    /// Cached in Init from the same object as rolSelector; it stays null until Init runs.
    /// </summary>
    TMP_Dropdown rolSelectorDropdown;

    [Header("Chat")]

    public GameObject voiceChatMutedIcon;
    #endregion

    #region Public Fields

    #endregion

    #region Private Fields

    /// <summary>
    /// Every member row created by InstantiatePlayerLabel, destroyed on each rebuild.
    /// </summary>
    List<GameObject> instantiatedPlayerLabels = new List<GameObject>();

    #endregion

    #region Unity Callbacks

    #endregion

    #region Public Methods


    public void Init()
    {
        rolSelectorDropdown = rolSelector.GetComponent<TMP_Dropdown>();
        SetRolSelectionDropdownValues();

        ESWC.gameObject.SetActive(false);
        VCMC.gameObject.SetActive(false);

        voiceChatMutedIcon.SetActive(!SAIM.S.TORVAVOChat.voiceChatEnabled);

        SetLobbyUIDataValues();

        startGameBtn.SetActive(SAIM.S.TORVAVOLobby.PlayerIsHost());

        changeExerciseBtn.SetActive(SAIM.S.TORVAVOLobby.PlayerIsHost());

        if (SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            // This line runs only for the host, so the host's ready button is hidden; for everyone
            // else its active state is left unchanged here.
            playerReadyButton.gameObject.SetActive(!SAIM.S.TORVAVOLobby.PlayerIsHost());

        }

        SetUIPlayerReadyToggleValue();

        SetRolDropdownValue();


    }

    void SetRolDropdownValue()
    {
        // The enum value is used as the option index, which lines up with
        // SetRolSelectionDropdownValues only when the PlayerRol values run 0, 1, 2 and so on in
        // order. SetValueWithoutNotify avoids firing the dropdown's change callback.
        rolSelectorDropdown.SetValueWithoutNotify((int)SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol);
    }

    void SetRolSelectionDropdownValues()
    {
        List<TORVAVOLocalizationManager.LocalizeDropdownTerm> rolTerms = new();

        var table = TORVAVOLocalizationManager.localizationTables.Global;

        // Adds one option per PlayerRol member, in Enum.GetValues order (sorted by underlying
        // value), keyed by the member name in the Global table.
        foreach (PlayerRol rol in System.Enum.GetValues(typeof(PlayerRol)))
        {
            TORVAVOLocalizationManager.LocalizeDropdownTerm dTerm = new();
            dTerm.table = table;
            dTerm.key = rol.ToString();

            rolTerms.Add(dTerm);
        }
        SAIM.S.TORVAVOLocalization.SetLocalizeDropdownKeys(rolSelector, rolTerms);
    }

    public void SetLobbyUIDataValues()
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

        SAIM.S.TORVAVOLocalization.SetLocalizeKey(lobbyVisibilityText.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.Lobby, visibility);

        // Stored exercise IDs start at zero but the screen counts from one, so a stored "0"
        // displays as "1".
        lobbyExerciseText.text = (int.Parse(thisLobby.Data[SAIM.S.TORVAVOLobby.lobbyExerciseIDKey].Value) + 1).ToString();
    }

    public void SetUIPlayerReadyToggleValue()
    {
        playerReadyIcon.SetActive(SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady);

    }

    public void InstantiateThisLobbyMembers()
    {
        // Old rows are destroyed before the null check, so with no joined lobby the list ends up
        // empty.
        ClearInstantiadedPlayerLabelsList();

        Lobby joinedLobby = SAIM.S.TORVAVOLobby.GetJoinedLobby();

        if (joinedLobby == null)
        {
            return;
        }

        foreach (Player player in joinedLobby.Players)
        {
            InstantiatePlayerLabel(player);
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

    void InstantiatePlayerLabel(Player player)
    {
        GameObject go = Instantiate(lobbyMemberLabelPrefab, lobbyMembersParent);

        LobbyMemberLabelController pLabel = go.GetComponent<LobbyMemberLabelController>();
        // Gives the row a way back to this panel for its kick request.
        pLabel.parentController = this;

        pLabel.SetPlayerLabelValues(player);

        instantiatedPlayerLabels.Add(go);
    }

    public void KickPlayerFromLobby(string playerId)
    {
        lcc.KickPlayerFromLobby(playerId);
    }

    public void LeaveLobby()
    {
        lcc.LeaveLobby();
    }

    public void StartGame()
    {
        lcc.LobbyStartGame();
    }

    public void ChangePlayerReadyValue()
    {
        lcc.ChangePlayerReadyValue();
    }

    public void ChangePlayerRolValue(int rolValue)
    {
        lcc.ChangePlayerRolValue(rolValue);
    }

    public void OpenExerciseSelectionWindow()
    {
        ESWC.gameObject.SetActive(true);
        ESWC.Init();
    }

    public void CloseExerciseSelectionWindow()
    {
        ESWC.gameObject.SetActive(false);
    }

    public void OpenVoiceChatMenuWindow()
    {
        VCMC.gameObject.SetActive(true);
        VCMC.Init();
    }

    public void CloseVoiceChatMenuWindow()
    {
        VCMC.gameObject.SetActive(false);
    }

    public void SwitchVoiceChat()
    {
        SAIM.S.TORVAVOChat.SwitchVoiceChat();
        // The icon is refreshed from the chat manager's flag after the switch, so it shows the new
        // state.
        voiceChatMutedIcon.SetActive(!SAIM.S.TORVAVOChat.voiceChatEnabled);
    }




    #endregion

}
