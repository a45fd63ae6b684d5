/*
 * Drives the pre-game lobby screen: it reacts to lobby events, lets players toggle readiness and
 * pick a role, and lets the host choose an exercise and start the game. The ready, role, exercise
 * and start-game requests each show a Processing pop-up first. Each success or error callback
 * closes that pop-up, and errors are logged and followed by a LobbyConnectionFailed pop-up.
 * Successful ready and role changes are copied into SAIM.S.TORVAVOPlayer before lpc refreshes.
 * Handlers are added in Start and removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.UI;

using static UT6Data;
using Player = Unity.Services.Lobbies.Models.Player;
using TORVAVOMessages = TORVAVOLocalizationManager.MessageLocalization;

public class LobbyCanvasController : MonoBehaviour
{
    public LobbyPanelController lpc;
    public void Start()
    {
        // Microphone permission is requested only on Android and only when it has not been granted
        // yet; other platforms skip this step.
        if(Application.platform == RuntimePlatform.Android)
        {
            if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.Microphone))
            {
                UnityEngine.Android.Permission.RequestUserPermission(UnityEngine.Android.Permission.Microphone);
            }
        }
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent += KickedFromLobby;
        SAIM.S.TORVAVOLobby.LeftLobbyEvent += LobbyLeft;
        SAIM.S.TORVAVOLobby.LobbyClosedEvent += LobbyClosed;
        SAIM.S.TORVAVOLobby.GameStartedEvent += GameStarted;
        SAIM.S.TORVAVOLobby.JoinedLobbyUpdateEvent += JoinedLobbyUpdated;
        // A guest resets its own ready flag to false in the lobby data, so it enters this screen
        // unready once the update succeeds; the host keeps its value.
        if (!SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            ChangePlayerReadyValue(false);
        }

        lpc.Init();
    }

    public void JoinedLobby(object sender, SAILobbyManager.LobbyEventArgs args)
    {
    }
    /// <summary>
    /// On each lobby update the member list and lobby details are rebuilt, and the host also runs
    /// the ready check.
    /// </summary>
    public void JoinedLobbyUpdated(object sender, SAILobbyManager.LobbyEventArgs args)
    {
        lpc.InstantiateThisLobbyMembers();
        lpc.SetLobbyUIDataValues();
        if (SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            CheckIfAllPlayersAreReday();
        }
    }
    /// <summary>
    /// Stops at the first player whose ready entry parses as false; e.g. players True, False, True
    /// stops at the second. An empty player list returns true, and bool.Parse throws if a value is
    /// not a boolean string.
    /// </summary>
    bool CheckIfAllPlayersAreReday()
    {
        bool allReady = true;
        foreach (Player lobbyPlayer in SAIM.S.TORVAVOLobby.GetJoinedLobby().Players)
        {
            if (!bool.Parse(lobbyPlayer.Data[SAIM.S.TORVAVOLobby.playerIsReadyKey].Value))
            {
                allReady = false;
                break;
            }
        }
        return allReady;
    }
    /// <summary>
    /// Being kicked, leaving and the lobby closing all lead to the same main menu scene and panel.
    /// </summary>
    public void KickedFromLobby(object sender, System.EventArgs args)
    {
        SAIM.S.TORVAVOScene.LoadSceneAndCanvasPanel(TORVAVOSceneManager.AppScene.MainMenu, TORVAVOSceneManager.MainMenuCanvasPanels.MainMenu);
    }

    public void LobbyLeft(object sender, System.EventArgs args)
    {
        SAIM.S.TORVAVOScene.LoadSceneAndCanvasPanel(TORVAVOSceneManager.AppScene.MainMenu, TORVAVOSceneManager.MainMenuCanvasPanels.MainMenu);
    }

    public void LobbyClosed(object sender, System.EventArgs args)
    {
        SAIM.S.TORVAVOScene.LoadSceneAndCanvasPanel(TORVAVOSceneManager.AppScene.MainMenu, TORVAVOSceneManager.MainMenuCanvasPanels.MainMenu);
    }
    public void ConnectionWithLobbyLost(object sender, System.EventArgs args)
    {
    }
    public void GameStarted(object sender, System.EventArgs args)
    {

    }
    /// <summary>
    /// The host is prompted to close the lobby and others to leave it; the lobby call is handed to
    /// the Confirmation pop-up as its action rather than run here.
    /// </summary>
    public void LeaveLobby()
    {
        if(SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, TORVAVOLocalizationManager.MessageLocalization.SureCloseLobby, () => SAIM.S.TORVAVOLobby.CloseLobby());
        }
        else
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, TORVAVOLocalizationManager.MessageLocalization.SureLeaveLobby, () => SAIM.S.TORVAVOLobby.LeaveLobby());
        }
    }
    /// <summary>
    /// Checks run in order: all players ready, then not a lone Spectator role. Either failure shows
    /// an Error pop-up and returns before anything is sent.
    /// </summary>
    public void LobbyStartGame()
    {
        if(!CheckIfAllPlayersAreReday())
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.AllPlayersMustReady);
            return;
        }
        List<TORVAVOPlayerManager.PlayerRol> currentPlayerRoles = SAIM.S.TORVAVOLobby.GetCurrentPlayerRoles();
        // Blocks only when the role list holds exactly one entry and it is Spectator; e.g. a list
        // of Spectator plus any other role passes.
        if (currentPlayerRoles.Count == 1 && currentPlayerRoles[0] == TORVAVOPlayerManager.PlayerRol.Spectator)
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.SpectatorPlayerCantAlone);
            return;
        }
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, TORVAVOLocalizationManager.MessageLocalization.InitializatingGame);
        SAIM.S.TORVAVOLobby.StartGame(() => OnLobbyStartGameSuccess(), (e) => OnLobbyStartGameError(e));
    }
    void OnLobbyStartGameSuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
    }
    void OnLobbyStartGameError(string e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.LobbyConnectionFailed);
    }
    public void KickPlayerFromLobby(string playerId)
    {
        SAIM.S.TORVAVOLobby.KickPlayerFromLobby(playerId);
    }
    /// <summary>
    /// Toggles from the locally cached isReady: if it is true, "False" is sent under
    /// playerIsReadyKey. The local value changes only in the success callback, so a failed request
    /// leaves it as it was.
    /// </summary>
    public void ChangePlayerReadyValue()
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, TORVAVOLocalizationManager.MessageLocalization.GettingPlayerReady);
        bool newValue = !SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady;
        SAIM.S.TORVAVOLobby.UpdateThisPlayerLobbyData(false, SAIM.S.TORVAVOLobby.playerIsReadyKey, newValue.ToString(), (e) => OnChangePlayerReadyValueSuccess(e), (e) => OnChangePlayerReadyValueError(e));
    }
    public void ChangePlayerReadyValue(bool newValue)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, TORVAVOLocalizationManager.MessageLocalization.GettingPlayerReady);
        SAIM.S.TORVAVOLobby.UpdateThisPlayerLobbyData(false, SAIM.S.TORVAVOLobby.playerIsReadyKey, newValue.ToString(), (e) => OnChangePlayerReadyValueSuccess(e), (e) => OnChangePlayerReadyValueError(e));
    }
    /// <summary>
    /// The returned string is parsed with bool.Parse, so it must be "True" or "False" as written by
    /// bool.ToString.
    /// </summary>
    void OnChangePlayerReadyValueSuccess(string newValue)
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPlayer.SetPlayerReadyValue(bool.Parse(newValue));
        lpc.SetUIPlayerReadyToggleValue();
    }
    void OnChangePlayerReadyValueError(LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.LobbyConnectionFailed);
    }
    /// <summary>
    /// rolValue is sent as its decimal string, e.g. 2 becomes "2", and the success callback casts
    /// it back to PlayerRol.
    /// </summary>
    public void ChangePlayerRolValue(int rolValue)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, TORVAVOLocalizationManager.MessageLocalization.ChangingPlayerRol);
        SAIM.S.TORVAVOLobby.UpdateThisPlayerLobbyData(false, SAIM.S.TORVAVOLobby.playerRolKey, rolValue.ToString(), (e) => OnChangePlayerRolValueSuccess(e), (e) => OnChangePlayerRolValueError(e));
    }
    void OnChangePlayerRolValueSuccess(string rolValue)
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPlayer.SetPlayerRol((TORVAVOPlayerManager.PlayerRol)int.Parse(rolValue));
        lpc.SetUIPlayerReadyToggleValue();
    }
    void OnChangePlayerRolValueError(LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.LobbyConnectionFailed);
    }
    /// <summary>
    /// Only the exercise id is stored in the lobby, as a string; on success the selection window is
    /// closed.
    /// </summary>
    public void SetThisLobbyExercise(Ejercicio exercise)
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, TORVAVOLocalizationManager.MessageLocalization.ChangingLobbyExercise);
        SAIM.S.TORVAVOLobby.SetThisLobbyExercise(exercise.id.ToString(), () => OnSetLobbyExserciseSuccess(), (e) => OnSetLobbyExerciseError(e));
    }
    void OnSetLobbyExserciseSuccess()
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        lpc.CloseExerciseSelectionWindow();
    }
    void OnSetLobbyExerciseError(LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.LobbyConnectionFailed);
    }
    /// <summary>
    /// Handlers are removed on disable, not on destroy, so a disabled canvas stops reacting to
    /// lobby events; enabling it again does not resubscribe, since that happens only in Start.
    /// </summary>
    private void OnDisable()
    {
        SAIM.S.TORVAVOLobby.JoinedLobbyUpdateEvent -= JoinedLobbyUpdated;
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent -= KickedFromLobby;
        SAIM.S.TORVAVOLobby.LeftLobbyEvent -= LobbyLeft;
        SAIM.S.TORVAVOLobby.LobbyClosedEvent -= LobbyClosed;
        SAIM.S.TORVAVOLobby.GameStartedEvent -= GameStarted;
    }
}
