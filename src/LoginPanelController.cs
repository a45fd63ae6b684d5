/*
 * The sign-in panel: Init clears and focuses the user code field, and LogIn hands that code to the
 * canvas controller once no active input field is blank.
 */
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoginPanelController : MainMenusPanel
{
    public TMP_InputField userCodeIF;

    public override void Init()
    {
        userCodeIF.text = string.Empty;
        userCodeIF.Select();
    }

    public void LogIn()
    {
        foreach (TMP_InputField inputField in GetComponentsInChildren<TMP_InputField>())
        {
            // Any blank active field shows the FillAllFields error pop-up and stops the login.
            if (string.IsNullOrWhiteSpace(inputField.text))
            {
                Debug.Log("Algun campo de la seccion esta vacio");
                SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "FillAllFields");
                return;
            }
        }

        mmcc.LogInUser(userCodeIF.text);
    }

}
