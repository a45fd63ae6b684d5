/*
 * Makes the in-game lobby canvas follow lobby events from SAIM.S.TORVAVOLobby. Member updates
 * rebuild the member list in llpc, while being kicked, leaving or the lobby closing all send the
 * app back to the main menu scene and panel. Start subscribes and initializes llpc before hiding
 * it, so the panel starts hidden and ShowHideInGameLobbyBtn flips its active state. LeaveLobby
 * asks for confirmation first, and for the host the confirmed action closes the lobby rather than
 * leaving it.
 */
using System;
using TMPro;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.UI;


public class InGameLobbyCanvasController : MonoBehaviour
{
    public InGameLobbyPanelController llpc;
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so a disabled canvas still follows the lobby.
        SAIM.S.TORVAVOLobby.LeftLobbyEvent += LobbyLeft;
        SAIM.S.TORVAVOLobby.JoinedLobbyUpdateEvent += JoinedLobbyUpdated;
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent += KickedFromLobby;
        SAIM.S.TORVAVOLobby.LobbyClosedEvent += LobbyClosed;

        // Init runs while the panel is still active; it is hidden only afterwards.
        llpc.Init();
        llpc.gameObject.SetActive(false);
    }
    
    public void JoinedLobbyUpdated(object sender, SAILobbyManager.LobbyEventArgs args)
    {
        InstantiateThisLobbyMembers(args.lobby);
    }
    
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
    void InstantiateThisLobbyMembers(Lobby lobby)
    {
        llpc.InstantiateThisLobbyMembers();
    }
    public void LeaveLobby()
    {
        // The host gets the close-lobby prompt with CloseLobby as its action; everyone else gets
        // the leave prompt with LeaveLobby.
        if (SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, TORVAVOLocalizationManager.MessageLocalization.SureCloseLobby, SAIM.S.TORVAVOLobby.CloseLobby);
        }
        else
        {
            SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, TORVAVOLocalizationManager.MessageLocalization.SureLeaveLobby, SAIM.S.TORVAVOLobby.LeaveLobby);
        }
    }
    public void ShowHideInGameLobbyBtn()
    {
        // Each call inverts the panel's own active flag, so hidden becomes shown and shown becomes
        // hidden.
        llpc.gameObject.SetActive(!llpc.gameObject.activeSelf);
    }
    /// <summary>
    /// Must mirror Start's subscriptions handler by handler, or SAIM.S.TORVAVOLobby keeps calling
    /// into a destroyed canvas.
    /// </summary>
    private void OnDestroy()
    {
        SAIM.S.TORVAVOLobby.LeftLobbyEvent -= LobbyLeft;
        SAIM.S.TORVAVOLobby.JoinedLobbyUpdateEvent -= JoinedLobbyUpdated;
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent -= KickedFromLobby;
        SAIM.S.TORVAVOLobby.LobbyClosedEvent -= LobbyClosed;
    }
}
