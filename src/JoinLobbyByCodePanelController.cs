/*
 * A main-menu panel that takes a lobby code and, once every active input field on it is filled,
 * asks the canvas controller to join that lobby under the logged user name.
 */
using Unity.Services.Lobbies;
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JoinLobbyByCodePanelController : MainMenusPanel
{
    public TMP_InputField clientLobbyCodeIF;

    public override void Init()
    {
        clientLobbyCodeIF.Select();
    }

    public void JoinServerAsClientBtn()
    {
        // Without includeInactive, GetComponentsInChildren checks only active fields, and
        // whitespace-only text counts as empty.
        foreach (TMP_InputField inputField in GetComponentsInChildren<TMP_InputField>())
        {
            if (string.IsNullOrWhiteSpace(inputField.text))
            {
                Debug.Log("Algun campo de la seccion esta vacio");
                SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "FillAllFields");
                return;
            }
        }

        mmcc.JoinLobbyByCode(SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName, clientLobbyCodeIF.text);
    }

}
