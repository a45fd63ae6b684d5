/*
 * A main-menu panel whose button handlers each ask the shared canvas controller either to switch
 * to another panel (hosting, offline, join by code, lobby search) or to log out; its Init does
 * nothing.
 */
using UnityEngine;

public class ConnectionOptionsPanelController : MainMenusPanel
{
    public override void Init()
    {

    }

    public void GotoStarHosting()
    {
        mmcc.ChangePanel(MainMenuCanvasController.PanelName.StartHosting);
    }

    public void GotoOfflineMode()
    {
        mmcc.ChangePanel(MainMenuCanvasController.PanelName.OfflineMode);
    }

    public void GotoJoinLobbyByCode()
    {
        mmcc.ChangePanel(MainMenuCanvasController.PanelName.JoinLobbyByCode);
    }

    public void GotoSearchLobbies()
    {
        mmcc.ChangePanel(MainMenuCanvasController.PanelName.SearchLobbies);
    }

    public void LogOut()
    {
        mmcc.LogOut();
    }
}
