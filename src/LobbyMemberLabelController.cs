/*
 * One row in the lobby member list, filled from a lobby Player's data entries. Numeric entries are
 * parsed, cast to the player-manager enums and turned into enum names, and those names serve as
 * localization keys in the Global table. The kick button appears only when the host looks at
 * another player's row, and pressing it hands that player's Id to the parent lobby panel.
 */
using I2.Loc;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using TMPro;

public class LobbyMemberLabelController : MonoBehaviour
{
    public LobbyPanelController parentController;

    public Player thisLabelPlayer;
    public TextMeshProUGUI MemberName;
    public TextMeshProUGUI MemberConnectionMode;
    public TextMeshProUGUI MemberRol;
    public TextMeshProUGUI MemberVRMode;
    public TextMeshProUGUI MemberInteractor;

    public GameObject playerReadyIcon;
    public GameObject playerNotReadyIcon;

    public GameObject kickPlayerButton;

    public void SetPlayerLabelValues(Player lobbyPlayer)
    {
        thisLabelPlayer = lobbyPlayer;
        SetLabelUIData();
    }

    void SetLabelUIData()
    {
        MemberName.text = thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.loggedUserKey].Value;
        // Example: a stored "1" becomes the enum member whose value is 1, and that member's name
        // is the key; an undefined number stays as digits after ToString, and non-numeric text
        // makes int.Parse throw.
        string conText = ((TORVAVOPlayerManager.PlayerConnection)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerConnectionKey].Value)).ToString();
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(MemberConnectionMode.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.Global, conText);
        string vrText = ((TORVAVOPlayerManager.PlayerVRMode)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerVRModeKey].Value)).ToString();
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(MemberVRMode.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.Global, vrText);
        string rolText = ((TORVAVOPlayerManager.PlayerRol)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerRolKey].Value)).ToString();
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(MemberRol.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.Global, rolText);
        string intText = ((TORVAVOPlayerManager.InteractorMode)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerInteractorKey].Value)).ToString();
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(MemberInteractor.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.Global, intText);

        // Comparing against the signed-in player's Id hides the button on the host's own row.
        kickPlayerButton.SetActive(SAIM.S.TORVAVOLobby.PlayerIsHost() && thisLabelPlayer.Id != AuthenticationService.Instance.PlayerId);

        SetPlayerReadyIcon();
    }

    void SetPlayerReadyIcon()
    {
        // bool.Parse accepts "True" or "False" in any letter case, with surrounding whitespace
        // allowed; any other text throws.
        bool isReady = bool.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerIsReadyKey].Value);

        playerReadyIcon.SetActive(isReady);
        playerNotReadyIcon.SetActive(!isReady);
    }

    public void KickPlayerFromLobbyBtn() 
    {
        parentController.KickPlayerFromLobby(thisLabelPlayer.Id);
    }



}
