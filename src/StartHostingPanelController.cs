/*
 * Panel for hosting a new lobby: once every active input field is filled, it passes the logged
 * user name, the lobby name and the private toggle's state to the canvas controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class StartHostingPanelController : MainMenusPanel
{
    public TMP_InputField hostLobbyNameIF;
    public SIToggle isPrivateLobbyToggle;

    public override void Init()
    {
        hostLobbyNameIF.Select();
    }

    public void StartServerAsHostBtn()
    {
        foreach (TMP_InputField inputField in GetComponentsInChildren<TMP_InputField>())
        {
            if (string.IsNullOrWhiteSpace(inputField.text))
            {
                Debug.Log("Algun campo de la seccion esta vacio");
                SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "FillAllFields");
                return;
            }
        }

        mmcc.StartHostingLobby(SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName, hostLobbyNameIF.text, isPrivateLobbyToggle.isOn);
    }

}
