/*
 * Drives the main menu. It shows one panel at a time from an Inspector-built list and turns each
 * button action into a call on a SAIM.S service, passing success and error callbacks. Those
 * actions are login, hosting, joining by code or by ID, searching and offline play. Networked
 * actions open a Processing pop-up first. Their callbacks close that pop-up and then load the
 * Lobby or Game scene, pass results to the current panel, or show an error pop-up. ChangePanel
 * relies on the dictionary that Awake fills from panelsAndGameobjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuCanvasController : SceneGeneralController
{
    /// <summary>
    /// Pairs filled in the Inspector. Awake copies them into panelsAndGameobjectsDict, and every
    /// panel lookup here uses that dictionary.
    /// </summary>
    public List<PanelAndGameobject> panelsAndGameobjects;
    public Dictionary<MainMenuCanvasController.PanelName, GameObject> panelsAndGameobjectsDict = new Dictionary<MainMenuCanvasController.PanelName, GameObject>();

    /// <summary>
    /// Declaration order matters because InitInCertainPanel casts an int to this enum, so 0 gives
    /// Login and 5 gives OfflineMode.
    /// </summary>
    public enum PanelName
    {
        Login,
        ConnectionOptions, 
        StartHosting,
        JoinLobbyByCode,
        SearchLobbies,
        OfflineMode
    }
    public PanelName  currentPanel = PanelName.ConnectionOptions;

    private void Awake()
    {
        // Dictionary.Add throws ArgumentException when two entries share a panel, so each
        // PanelName may appear at most once in the list.
        foreach(PanelAndGameobject pg in panelsAndGameobjects) {
            panelsAndGameobjectsDict.Add(pg.panel, pg.gameObject);
        }
        
    }
    public override void Init()
    {
        // Always opens at Login, then sets the player's VR mode from whether XR is enabled.
        ChangePanel(PanelName.Login);
        if (SAIM.S.SAIXR.IsXREnabled())
        {
            Debug.Log("Gafas detectadas: VR Mode");
            SAIM.S.TORVAVOPlayer.SetPlayerVRMode(TORVAVOPlayerManager.PlayerVRMode.VR);
        }
        else
        {
            Debug.Log("Gafas no detectadas: NO VR Mode");
            SAIM.S.TORVAVOPlayer.SetPlayerVRMode(TORVAVOPlayerManager.PlayerVRMode.NoVR);
        }
    }

    public override void InitInCertainPanel(int panelEnumIndex)
    {
        
        // An index outside 0–5 casts to an undeclared PanelName that is not a dictionary key, so
        // ChangePanel throws KeyNotFoundException.
        ChangePanel((PanelName)panelEnumIndex);
    }

    public void ChangePanel(PanelName newPanel)
    {
        // Hides every registered panel before showing the requested one, so at most one stays
        // active. If the requested panel is not registered, all panels are left hidden and the
        // lookup below throws KeyNotFoundException.
        foreach(PanelName pn in panelsAndGameobjectsDict.Keys)
        {
            panelsAndGameobjectsDict[pn].gameObject.SetActive(false);
        }
        panelsAndGameobjectsDict[newPanel].SetActive(true);
        currentPanel = newPanel;
        // The panel's Init runs after it is activated and after currentPanel is updated. Each
        // registered GameObject needs a MainMenusPanel component; otherwise GetComponent returns
        // null and this call throws.
        panelsAndGameobjectsDict[currentPanel].GetComponent<MainMenusPanel>().Init();
    }




    public void StartHostingLobby(string hostPlayerName, string hostLobbyname, bool isPrivate)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "HostingLobby", null);
        SAIM.S.TORVAVOLobby.StarHostingLobby(hostLobbyname, isPrivate, OnStartHostingSuccess, OnStartHostingError);
    }
    public void StartOffline(string hostPlayerName)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "HostingLobby", null);
        SAIM.S.TORVAVOLobby.StarOffline(OnStartOfflineSuccess);
    }
    /// <summary>
    /// Hosting success goes to the Lobby scene, while offline success goes straight to the Game
    /// scene.
    /// </summary>
    private void OnStartHostingSuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Lobby);
    }
    private void OnStartOfflineSuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Game);
    }
    /// <summary>
    /// All three lobby error handlers work the same way: log the exception, close the Processing
    /// pop-up, then show the LobbyConnectionFailed error.
    /// </summary>
    private void OnStartHostingError(Unity.Services.Lobbies.LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "LobbyConnectionFailed", null);
    }




    public void JoinLobbyByCode(string clientPlayerName, string clientLobbyCode)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "JoinningLobby", null);
        SAIM.S.TORVAVOLobby.JoinLobbyByCode(clientLobbyCode, OnJoinLobbyByCodeSuccess, OnJoinLobbyByCodeError);
    }
    private void OnJoinLobbyByCodeSuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Lobby);
    }
    private void OnJoinLobbyByCodeError(Unity.Services.Lobbies.LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "LobbyConnectionFailed", null);
    }




    public void SearchForLobbies(string filter)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "SearchingLobbies", null);
        SAIM.S.TORVAVOLobby.SearchForLobbies(filter, OnGetLobbiesSucces, OnGetLobbiesError);
    }
    private void OnGetLobbiesSucces(List<Unity.Services.Lobbies.Models.Lobby> lobbiesList)
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        // Results go to whichever panel is current when the reply arrives, so that panel must
        // carry a SearchLobbiesPanelController.
        panelsAndGameobjectsDict[currentPanel].GetComponent<SearchLobbiesPanelController>().InstantiateSearchedLobbies(lobbiesList);
    }
    private void OnGetLobbiesError(Unity.Services.Lobbies.LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "LobbyConnectionFailed", null);
    }




    public void JoinSelectedLobby(string playerName, string lobbyID)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "JoiningSelectedLobby", null);
        SAIM.S.TORVAVOLobby.JoinLobbyByID(lobbyID, OnJoinSelectedLobbySuccess, OnJoinSelectedLobbyError);
    }
    private void OnJoinSelectedLobbySuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Lobby);
    }
    private void OnJoinSelectedLobbyError(Unity.Services.Lobbies.LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "LobbyConnectionFailed", null);
    }



    //PLAYERFUNCTIONS
    public void LogInUser(string userCode)
    {
        // A player not signed in gets the error and no login.
        if (!SAIM.S.TORVAVOAuth.IsPlayerSigned())
        {
            OnLogInError(404);
            return;
        }

        // Editor-only shortcut, used when baypassLoginInEditor is set. It makes no backend call,
        // picks a random ID from 0 to 9999 (the int Random.Range excludes its upper bound), uses
        // the typed code as the user name and succeeds directly.
        if(SAIM.S.baypassLoginInEditor && Application.isEditor)
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "LogginngIn", null);
            SAIM.S.TORVAVOPlayer.SetLoggedUserBackendID((ulong)UnityEngine.Random.Range(0, 10000));
            SAIM.S.TORVAVOPlayer.SetLoggedUserName(userCode);
            OnLogInSuccess();
        } 
        else
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "LogginngIn", null);
            // On success the menu moves to ConnectionOptions; on failure OnLogInError picks the
            // message from the returned code.
            SAIM.S.TORVAVOBackend.LogInUserByCode(userCode, OnLogInSuccess, OnLogInError);
        }
    }
    private void OnLogInSuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        print("Loged user " + SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName);
        ChangePanel(PanelName.ConnectionOptions);
    }
    private void OnLogInError(long errorCode)
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        string key = "LoginFailed";
        // Only 401 gets its own message. Any other code, including the 404 used when the player is
        // not signed in, shows LoginFailed.
        if(errorCode == 401)
        {
            key = "UnauthorizedUser";
        }
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, key, null);
    }
        

    public void LogOut()
    {
        // Only the user name is cleared here; the stored ID and access token are not touched.
        SAIM.S.TORVAVOPlayer.SetLoggedUserName("");
        ChangePanel(PanelName.Login);
    }

    public void OpenKeyboard()
    {
        // Opens the on-screen keyboard with an email layout and no initial text; the returned
        // keyboard object is not kept.
        TouchScreenKeyboard.Open("", TouchScreenKeyboardType.EmailAddress);
    }

    public void StartGameSolo()
    {
        // Same offline start as StartOffline but without showing the Processing pop-up; success
        // still loads the Game scene.
        SAIM.S.TORVAVOLobby.StarOffline(OnStartOfflineSuccess);
    }

    public void ExitAppButtonClicked()
    {
        // Application.Quit is handed to the confirmation pop-up as its callback rather than called
        // here.
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, "SureCloseApp", Application.Quit);
    }

    /// <summary>
    /// Serializable so Unity can show and edit these pairs in the Inspector list.
    /// </summary>
    [Serializable]
    public struct PanelAndGameobject
    {
        public PanelName panel;
        public GameObject gameObject;
    }
}
