/*
 * Fills one member row from a lobby Player's data entries and shows the kick button only to the
 * host, on rows that are not the host's own. SetPlayerLabelValues must come first, since the other
 * methods read thisLabelPlayer.
 */
using TMPro;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InGameLobbyMemberLabelController : MonoBehaviour
{
    public InGameLobbyPanelController parentController;
    public Player thisLabelPlayer;

    public TextMeshProUGUI MemberName;
    public TextMeshProUGUI MemberConnectionMode;
    public TextMeshProUGUI MemberRol;
    public TextMeshProUGUI MemberVRMode;
    public TextMeshProUGUI MemberInteractor;
    public GameObject kickPlayerButton;

    public void SetPlayerLabelValues(Player lobbyPlayer)
    {
        thisLabelPlayer = lobbyPlayer;
        SetLabelUIData();
        SetKickPlayerButton();
    }
    void SetLabelUIData()
    {
        MemberName.text = thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.loggedUserKey].Value;
        // Each numeric entry goes through int.Parse and is cast to its enum, so a stored "1" shows
        // as that enum's member name; a value with no matching member shows as the number itself.
        MemberConnectionMode.text = ((TORVAVOPlayerManager.PlayerConnection)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerConnectionKey].Value)).ToString();
        MemberVRMode.text = ((TORVAVOPlayerManager.PlayerVRMode)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerVRModeKey].Value)).ToString();
        MemberRol.text = ((TORVAVOPlayerManager.PlayerRol)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerRolKey].Value)).ToString();
        MemberInteractor.text = ((TORVAVOPlayerManager.InteractorMode)int.Parse(thisLabelPlayer.Data[SAIM.S.TORVAVOLobby.playerInteractorKey].Value)).ToString();
    }
    void SetKickPlayerButton()
    {
        // Compares the row's player id with the signed-in id from AuthenticationService, so the
        // host never sees a kick button on its own row.
        kickPlayerButton.SetActive(SAIM.S.TORVAVOLobby.PlayerIsHost() && thisLabelPlayer.Id != AuthenticationService.Instance.PlayerId);
    }

    public void KickPlayerFromLobbyBtn()
    {
        SAIM.S.TORVAVOLobby.KickPlayerFromLobby(thisLabelPlayer.Id);
    }
}
