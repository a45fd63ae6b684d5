/*
 * Drives the game's lobby flow end to end against the Unity Lobby service, with one player using
 * the game's screens and a second account acting directly on the same service. LobbyPlay holds the
 * shared helpers. LogIn must run first: it starts the portal process, boots the game and signs the
 * main account in through the login screen. As, OtherHosts, OtherJoins, OtherReady and OtherStarts
 * then sign in as the second account for one service call and always switch back. Screens are
 * checked through Play and Commands by scene-object paths, service state through SAILobbyManager's
 * joined lobby, and Dispose stops the portal process that LogIn started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Host;
using I2.Loc;
using Unity.Services.Authentication;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One player logged in (ENF001, enfermera01) at the connection options. The game's identity is an
/// account, so the test can act as a second player on the same lobby service and switch back.
/// </summary>
public abstract class LobbyPlay : IDisposable
{
    /// <summary>
    /// Both accounts share this password, which lets Switch sign an account up on its first use and
    /// sign it back in after that.
    /// </summary>
    const string Pw = "Pass-w0rd";
    /// <summary>
    /// Lobby password built from the application version. Every lobby created or joined here passes
    /// the same value, so a join by code matches the password set at creation.
    /// </summary>
    static readonly string Pass = "SAIVer-" + Application.version;
    /// <summary>
    /// Fresh account names for each test instance: Id gives the prefix plus 12 hex characters, for
    /// example "p" followed by 12 characters, so runs never reuse each other's accounts.
    /// </summary>
    protected readonly string Me = Id("p"), Other = Id("o");
    Process portal;

    /// <summary>
    /// The "N" format is the Guid's 32 hex digits without hyphens, and the range keeps the first 12
    /// of them.
    /// </summary>
    protected static string Id(string prefix) => prefix + Guid.NewGuid().ToString("N")[..12];
    protected static SAILobbyManager L => SAIM.S.TORVAVOLobby;
    /// <summary>
    /// Joined becomes null once the player has left the lobby, so tests that need an id afterwards
    /// read it before leaving.
    /// </summary>
    protected static Lobby Joined => L.GetJoinedLobby();
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static bool Active(string path) => Commands.Find(path) != null;
    protected static string T(string term) => LocalizationManager.GetTranslation(term);
    /// <summary>
    /// Compares against the translated text of the PopUpMessages term, so the check holds in
    /// whichever language is active.
    /// </summary>
    protected static bool Says(string key) => Play.Shows(T("PopUpMessages/" + key));
    /// <summary>
    /// Waits for both the scene name and an active object, because the scene switching alone does
    /// not mean its canvas is built yet.
    /// </summary>
    protected static void Until(string scene, string path) => Play.Until(() => Scene == scene && Active(path));
    /// <summary>
    /// Reads the signed-in account's own entry in the joined lobby. First throws if that account is
    /// not a member, and the indexer throws if the key is missing.
    /// </summary>
    protected static string Mine(string key) => Joined.Players.First(p => p.Id == AuthenticationService.Instance.PlayerId).Data[key].Value;
    /// <summary>
    /// Gives an empty array instead of null while the member list is absent, so Length can be
    /// polled across scene loads.
    /// </summary>
    protected static LobbyMemberLabelController[] Rows => Commands.Find("Canvas/Lobby/Members")?.GetComponentsInChildren<LobbyMemberLabelController>() ?? new LobbyMemberLabelController[0];
    // A second row's button: a command path reaches only the first of same-named clones.

    protected void LogIn()
    {
        AuthenticationService.Instance.SignOut(); // the engine's reset keeps the last run signed in
        portal = Play.Portal();
        Play.Boot();
        // Signs in as Me before the login screen is used, so the lobby calls the game makes run
        // under the main account.
        Switch(Me);
        Play.Do("type Canvas/Login/UserCode ENF001", "click Canvas/Login/LogInButton");
        // The portal process answers the user-code login. Reaching ConnectionOptions shows that
        // the login succeeded.
        Play.Until(() => Active("Canvas/ConnectionOptions"));
    }

    /// <summary>
    /// Does nothing when LogIn never ran. Otherwise it waits for the killed process to exit before
    /// releasing it.
    /// </summary>
    public void Dispose() { if (portal == null) return; portal.Kill(); portal.WaitForExit(); portal.Dispose(); }

    /// <summary>
    /// Signing up fails once the account exists. Wait wraps that failure in an AggregateException,
    /// and the catch then signs in instead. Any other sign-up failure also takes the sign-in path.
    /// </summary>
    static void Switch(string user)
    {
        var a = AuthenticationService.Instance;
        a.SignOut();
        try { a.SignUpWithUsernamePasswordAsync(user, Pw).Wait(); }
        catch (AggregateException) { a.SignInWithUsernamePasswordAsync(user, Pw).Wait(); }
    }

    /// <summary>The second player's move on the lobby service (AuthenticationService.Instance.PlayerId is that player's inside).</summary>
    protected void As(Action<ILobbyService> move) { Switch(Other); try { move(LobbyService.Instance); } finally { Switch(Me); } }

    /// <summary>
    /// Member data the way the game writes it. The connection is "0" for the host and "1" for a
    /// member. The ready flag is host.ToString(), so it is "True" for the host and "False" for a
    /// member, the same strings the tests compare against.
    /// </summary>
    static Player Guest(bool host) => new Player(data: new Dictionary<string, PlayerDataObject>
    {
        [L.loggedUserKey] = D("invitado"), [L.playerConnectionKey] = D(host ? "0" : "1"), [L.playerVRModeKey] = D("0"),
        [L.playerRolKey] = D("1"), [L.playerInteractorKey] = D("0"), [L.playerIsReadyKey] = D(host.ToString()), [L.lobbyBackendIDKey] = D("7"),
    });
    /// <summary>
    /// Player entries use Member visibility, while lobby entries use Public, so lobby data can be
    /// read while searching without joining.
    /// </summary>
    static PlayerDataObject D(string v) => new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, v);
    static DataObject Pub(string v) => new DataObject(DataObject.VisibilityOptions.Public, v);

    /// <summary>The second player hosts a lobby as the game would; a start value other than "0" is a running game with its start list.</summary>
    protected Lobby OtherHosts(string name, bool isPrivate = false, string start = "0", string startList = null)
    {
        // A start value of "0" marks a lobby that is waiting. The exercise starts at "0".
        var data = new Dictionary<string, DataObject> { [L.lobbyGameStartKey] = Pub(start), [L.lobbyExerciseIDKey] = Pub("0") };
        // The start list is written only when one is given, so a waiting lobby has no such entry.
        if (startList != null) data[L.usersListOnStartKey] = Pub(startList);
        Lobby lobby = null;
        // The lambda stores the created lobby in the local variable, and Result blocks until the
        // service answers. The lobby is capped at 4 players.
        As(s => lobby = s.CreateLobbyAsync(name, 4, new CreateLobbyOptions { IsPrivate = isPrivate, Password = Pass, Player = Guest(true), Data = data }).Result);
        return lobby;
    }

    /// <summary>
    /// Uses the code of the lobby the main player is in, so the main player must have hosted or
    /// joined first.
    /// </summary>
    protected void OtherJoins() => As(s => s.JoinLobbyByCodeAsync(Joined.LobbyCode, new JoinLobbyByCodeOptions { Password = Pass, Player = Guest(false) }).Wait());
    /// <summary>
    /// PlayerId is read inside As, so it is the second account's id, and only that player's ready
    /// flag changes.
    /// </summary>
    protected void OtherReady(string lobbyId) => As(s => s.UpdatePlayerAsync(lobbyId, AuthenticationService.Instance.PlayerId,
        new UpdatePlayerOptions { Data = new Dictionary<string, PlayerDataObject> { [L.playerIsReadyKey] = D("True") } }).Wait());
    /// <summary>
    /// Writes the start value and the start list in one update. A non-"0" value pulls members into
    /// the game, and "0" brings them back.
    /// </summary>
    protected void OtherStarts(string lobbyId, string start) => As(s => s.UpdateLobbyAsync(lobbyId, new UpdateLobbyOptions
        { Data = new Dictionary<string, DataObject> { [L.lobbyGameStartKey] = Pub(start), [L.usersListOnStartKey] = Pub("invitado/enfermera01") } }).Wait());

    protected void Host(string name, bool isPrivate = false)
    {
        Play.Do("click Canvas/ConnectionOptions/StartHostingButton", "type Canvas/StartHosting/LobbyName " + name);
        if (isPrivate) Play.Do("click Canvas/StartHosting/Private");
        Play.Do("click Canvas/StartHosting/HostButton");
        // The hosting flow ends only when the Lobby scene shows its canvas.
        Until("Lobby", "Canvas/Lobby");
    }

    protected void JoinByCode(string code) => Play.Do("click Canvas/ConnectionOptions/JoinLobbyByCodeButton", "type Canvas/JoinLobbyByCode/LobbyCode " + code, "click Canvas/JoinLobbyByCode/JoinButton");

    /// <summary>Joins the second player's new lobby by its code and waits until the lobby screen is settled (not ready sent).</summary>
    protected Lobby JoinOthersLobby()
    {
        var lobby = OtherHosts(Id("Sala"));
        JoinByCode(lobby.LobbyCode);
        // Waits for the Ready button, which only a member sees, then for the pop-ups to clear and
        // both rows to exist, so later clicks do not land on a screen that is still loading.
        Until("Lobby", "Canvas/Lobby/ReadyButton");
        Play.Until(() => Play.Shows("Pop-up: none") && Rows.Length == 2);
        return lobby;
    }

    protected bool Exists(string lobbyId)
    {
        bool found = true;
        // Queried as the second account. Any AggregateException, whether from a deleted lobby or
        // another service error, counts as absent.
        As(s => { try { s.GetLobbyAsync(lobbyId).Wait(); } catch (AggregateException) { found = false; } });
        return found;
    }

    /// <summary>
    /// Returns only once the Game scene is active.
    /// </summary>
    protected static void StartGame() { Play.Do("click Canvas/Lobby/StartButton"); Play.Until(() => Scene == "Game"); }
}

public class LobbyTests : LobbyPlay
{
    [Fact]
    public void Host_a_lobby()
    {
        LogIn();
        string name = Id("Sala");
        Host(name, isPrivate: true);
        Lobby l = Joined;
        // Hosting through the screen creates the lobby with a password, and the private toggle
        // makes it private.
        Assert.True(l.IsPrivate && l.HasPassword);
        // Both the start value and the exercise are stored as "0", while the screen shows
        // "Exercise: 1". The displayed exercise is the stored id plus one.
        Assert.Equal(("0", "0"), (l.Data[L.lobbyGameStartKey].Value, l.Data[L.lobbyExerciseIDKey].Value));
        Play.Until(() => Rows.Length == 1);
        foreach (string shown in new[] { "Lobby/Name: " + name, "Lobby/Code: " + l.LobbyCode, "Lobby/Visibility: " + T("Lobby/Private"), "Lobby/Exercise: 1",
            "Member(Clone)/Name: enfermera01", "Member(Clone)/Connection: " + T("Global/Host"), "Member(Clone)/ReadyIcon" })
            Assert.Contains(shown, Play.Screen);
        // The host gets Start and no Ready button.
        Assert.True(Active("Canvas/Lobby/StartButton") && !Active("Canvas/Lobby/ReadyButton"));
    }

    [Fact]
    public void Hosting_needs_a_name_and_reports_a_service_failure()
    {
        LogIn();
        // An empty name is refused before any service call, with FillAllFields.
        Play.Do("click Canvas/ConnectionOptions/StartHostingButton", "click Canvas/StartHosting/HostButton");
        Assert.True(Says("FillAllFields"));
        // A 65-character name passes the field check, but the service call fails and the player
        // stays on MainMenu.
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton", "type Canvas/StartHosting/LobbyName " + new string('x', 65), "click Canvas/StartHosting/HostButton");
        Play.Until(() => Says("LobbyConnectionFailed"));
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void Join_a_lobby_by_code()
    {
        LogIn();
        var lobby = OtherHosts(Id("Sala"));
        JoinByCode(lobby.LobbyCode);
        Until("Lobby", "Canvas/Lobby");
        Play.Until(() => Rows.Length == 2);
        Assert.Contains("Canvas/Lobby/Name: " + lobby.Name, Play.Screen);
        // The host's row comes first, then the joining player's.
        Assert.Equal(new[] { "invitado", "enfermera01" }, Rows.Select(r => r.MemberName.text));
        // A member can neither start nor choose the exercise, and no row offers it a kick button.
        Assert.True(Active("Canvas/Lobby/ReadyButton") && !Active("Canvas/Lobby/StartButton") && !Active("Canvas/Lobby/ExerciseButton"));
        Assert.All(Rows, r => Assert.False(r.kickPlayerButton.activeSelf));
    }

    [Fact]
    public void Joining_an_unknown_code_shows_connection_failed()
    {
        LogIn();
        // "000000" is expected to match no lobby, so the join fails with the generic connection
        // message.
        JoinByCode("000000");
        Play.Until(() => Says("LobbyConnectionFailed"));
        Assert.Equal("MainMenu", Scene);
    }

    /// <summary>
    /// Same empty-array fallback as Rows, for the search results.
    /// </summary>
    static LobbyLabelController[] Labels => Commands.Find("Canvas/SearchLobbies/Lobbies")?.GetComponentsInChildren<LobbyLabelController>() ?? new LobbyLabelController[0];

    [Fact]
    public void Search_lobbies_and_join_one()
    {
        LogIn();
        var lobby = OtherHosts(Id("Sala"));
        Play.Do("click Canvas/ConnectionOptions/SearchLobbiesButton");
        // The first results appear once the list and its loading pop-up are both done.
        Play.Until(() => Labels.Length > 0 && Play.Shows("Pop-up: none"));
        Play.Do("type Canvas/SearchLobbies/Filter/Field " + lobby.Name, "click Canvas/SearchLobbies/Filter/SearchButton");
        // The test's lobby name is unique, so the filtered list holds exactly one label.
        Play.Until(() => Labels.Length == 1 && Play.Shows("Pop-up: none"));
        Assert.Contains("LobbyLabel(Clone)/Status: " + T("MainMenu/LobbyStatusWaiting"), Play.Screen);
        Play.Do("click Canvas/SearchLobbies/Lobbies/LobbyLabel(Clone)/JoinButton");
        Until("Lobby", "Canvas/Lobby");
        Assert.Equal(lobby.Id, Joined.Id);
    }

    [Fact]
    public void Search_lists_newest_first_without_private_ones_and_offers_reconnect_only_to_start_players()
    {
        LogIn();
        string a = Id("A"), b = Id("B"), c = Id("C"), d = Id("D");
        OtherHosts(a);
        // Started with the main user in its start list, so the main player may reconnect.
        OtherHosts(b, start: "R1", startList: "invitado/enfermera01");
        OtherHosts(c, isPrivate: true);
        // Started without the main user in its start list, so neither join nor reconnect is
        // offered.
        OtherHosts(d, start: "R2", startList: "invitado");
        Play.Do("click Canvas/ConnectionOptions/SearchLobbiesButton");
        Play.Until(() => Labels.Length > 0);
        var l = Labels;
        // Newest first, so the three lobbies just made come first as d, b, a, and older public
        // lobbies on the service follow them.
        Assert.Equal(new[] { d, b, a }, l.Take(3).Select(x => x.lobbyNametext.text));
        Assert.DoesNotContain(l, x => x.lobbyNametext.text == c);
        // Per label, as (join, reconnect): d started without the main user gives neither, b
        // started with the main user gives reconnect only, and a waiting gives join only.
        Assert.Equal(new[] { (false, false), (false, true), (true, false) }, l.Take(3).Select(x => (x.joinButton.activeSelf, x.reconnectButton.activeSelf)));
        Assert.Equal(T("MainMenu/LobbyStatusGameStarted"), l[0].lobbyStatusText.text);
        // The [2] index is one-based and picks the second label, b.
        Play.Do("click Canvas/SearchLobbies/Lobbies/LobbyLabel(Clone)[2]/ReconnectButton");
        Play.Until(() => Joined != null && Joined.Name == b);
    }

    [Fact]
    public void Lobby_screen()
    {
        LogIn();
        Host(Id("Sala"));
        // Kept now because Joined is null after the lobby closes.
        string id = Joined.Id;
        OtherJoins();
        Play.Until(() => Rows.Length == 2);
        var r = Rows;
        // The host's own row has no kick button, and the member's row has one.
        Assert.Equal((false, true), (r[0].kickPlayerButton.activeSelf, r[1].kickPlayerButton.activeSelf));
        Assert.Equal(("invitado", T("Global/Nurse"), T("Global/Client"), T("Global/VR")), (r[1].MemberName.text, r[1].MemberRol.text, r[1].MemberConnectionMode.text, r[1].MemberVRMode.text));
        Assert.True(r[1].playerNotReadyIcon.activeSelf && !r[1].playerReadyIcon.activeSelf);

        Play.Do("choose Canvas/Lobby/Role 2");
        // Role 2 shows the Medic text on the host's row, Rows[0].
        Play.Until(() => Rows.Length == 2 && Rows[0].MemberRol.text == T("Global/Medic"));
        Play.Do("click Canvas/Lobby/ExerciseButton", "type Canvas/Lobby/Exercises/Filter/Field 1", "click Canvas/Lobby/Exercises/Filter/SearchButton");
        Assert.Single(Commands.Find("Canvas/Lobby/Exercises/List").GetComponentsInChildren<LobbyExerciseLabelController>());
        // Filtering on "1" leaves one exercise, displayed as Id 2. Its stored id is "1", as
        // checked after selecting it.
        Assert.Contains("Exercise(Clone)/Id: 2", Play.Screen);
        Play.Do("click Canvas/Lobby/Exercises/List/Exercise(Clone)/SelectButton");
        Play.Until(() => !Active("Canvas/Lobby/Exercises") && Play.Shows("Canvas/Lobby/Exercise: 2"));
        Assert.Equal("1", Joined.Data[L.lobbyExerciseIDKey].Value);

        // The one-based [2] reaches the member's row, which a plain path cannot because it
        // resolves to the first clone.
        Play.Do("click Canvas/Lobby/Members/Member(Clone)[2]/KickButton");
        Play.Until(() => Rows.Length == 1 && Joined.Players.Count == 1);
        Play.Do("click Canvas/Lobby/LeaveButton");
        Assert.True(Says("SureCloseLobby"));
        Play.Do("click Canvas/ConfirmationPanel(Clone)/ConfirmButton");
        // Closing as host deletes the lobby on the service. The test polls until the lookup fails.
        Play.Until(() => !Exists(id));
        Until("MainMenu", "Canvas/ConnectionOptions");
    }

    [Fact]
    public void Member_toggles_ready_and_leaves_after_confirmation()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        // A player joins with the ready flag "False".
        Assert.Equal("False", Mine(L.playerIsReadyKey));
        Play.Do("click Canvas/Lobby/ReadyButton");
        // Each click flips the flag on the service and the icon on the button.
        Play.Until(() => Active("Canvas/Lobby/ReadyButton/ReadyIcon") && Mine(L.playerIsReadyKey) == "True");
        Play.Do("click Canvas/Lobby/ReadyButton");
        Play.Until(() => !Active("Canvas/Lobby/ReadyButton/ReadyIcon") && Mine(L.playerIsReadyKey) == "False");

        Play.Do("click Canvas/Lobby/LeaveButton");
        Assert.True(Says("SureLeaveLobby"));
        // Cancel leaves the lobby untouched. The second leave followed by Confirm actually leaves.
        Play.Do("click Canvas/ConfirmationPanel(Clone)/CancelButton", "click Canvas/Lobby/LeaveButton", "click Canvas/ConfirmationPanel(Clone)/ConfirmButton");
        Until("MainMenu", "Canvas/ConnectionOptions");
        Lobby left = null;
        As(s => left = s.GetLobbyAsync(lobby.Id).Result);
        // Only the host remains, so a member leaving does not close the lobby.
        Assert.Single(left.Players);
    }

    [Fact]
    public void Lobby_life()
    {
        LogIn();
        Host(Id("Sala"));
        OtherJoins();
        Play.Until(() => Rows.Length == 2);
        Play.Do("click Canvas/Lobby/StartButton");
        // The start is refused while any member is not ready.
        Assert.True(Says("AllPlayersMustReady"));
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton");
        OtherReady(Joined.Id);
        Play.Until(() => Rows.Length == 2 && Rows[1].playerReadyIcon.activeSelf);
        StartGame();
        Assert.NotEqual("0", Joined.Data[L.lobbyGameStartKey].Value);
        // The start list holds user names joined by "/", host first.
        Assert.Equal("enfermera01/invitado", Joined.Data[L.usersListOnStartKey].Value);
        Play.Until(() => Active("Pizarra/BackToLobbyButton"));
        Play.Do("click Pizarra/BackToLobbyButton");
        Until("Lobby", "Canvas/Lobby");
        // Returning to the lobby resets the start value to "0".
        Assert.Equal("0", Joined.Data[L.lobbyGameStartKey].Value);
    }

    [Fact]
    public void Member_follows_the_host_into_the_game_and_back_not_ready()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        Play.Do("click Canvas/Lobby/ReadyButton");
        Play.Until(() => Mine(L.playerIsReadyKey) == "True");
        // Any start value other than "0", here "JOIN01", takes the member into the Game scene.
        OtherStarts(lobby.Id, "JOIN01");
        Play.Until(() => Scene == "Game");
        OtherStarts(lobby.Id, "0");
        Until("Lobby", "Canvas/Lobby");
        // On return, the ready state is reset both in the lobby data and in the local player info.
        Play.Until(() => Mine(L.playerIsReadyKey) == "False" && !SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady);
    }

    [Fact]
    public void Start_refuses_a_spectator_alone()
    {
        LogIn();
        Host(Id("Sala"));
        // Role 3 is the spectator role. The start check then refuses a lobby whose only player is
        // a spectator.
        Play.Do("choose Canvas/Lobby/Role 3");
        Play.Until(() => Mine(L.playerRolKey) == "3" && Play.Shows("Pop-up: none"));
        Play.Do("click Canvas/Lobby/StartButton");
        Assert.True(Says("SpectatorPlayerCantAlone"));
        Assert.Equal("Lobby", Scene);
    }

    [Fact]
    public void Host_keeps_the_lobby_alive_every_20_seconds()
    {
        LogIn();
        Host(Id("Sala"));
        // Counts the heartbeat log lines under the log's lock, because messages can be added while
        // the list is read.
        int Beats() { lock (UnityEngine.Debug.Messages) return UnityEngine.Debug.Messages.Count(m => m.Contains("Lobby revivido")); }
        int before = Beats();
        float t0 = Time.time;
        Engine.Run(18f);
        Assert.Equal(before, Beats());
        Play.Until(() => Beats() > before);
        // No beat within the first 18 s and one by 21 s, which brackets a 20 s interval.
        Assert.InRange(Time.time - t0, 18f, 21f);
    }

    [Fact]
    public void Member_promoted_to_host_closes_the_lobby()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        // The host's copy shows itself once, then stops: the service hands the host role on.
        As(s => s.SendHeartbeatPingAsync(lobby.Id).Wait());
        // The main player, left alone and now the host, closes the lobby and returns to the main
        // menu.
        Until("MainMenu", "Canvas/ConnectionOptions");
        Assert.False(Exists(lobby.Id));
    }

    [Fact]
    public void Member_of_a_closed_lobby_goes_back_to_the_main_menu()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        As(s => s.DeleteLobbyAsync(lobby.Id).Wait());
        Until("MainMenu", "Canvas/ConnectionOptions");
        Assert.Null(Joined);
    }

    [Fact]
    public void Quitting_in_a_lobby_leaves_it_first()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        // Clears the log so that the later check only sees messages from the quit onwards.
        lock (UnityEngine.Debug.Messages) UnityEngine.Debug.Messages.Clear();
        Assert.False(Commands.Run("quit"));
        Assert.True(Application.HasQuit);
        Lobby left = null;
        As(s => left = s.GetLobbyAsync(lobby.Id).Result);
        // The quit removed the member before the application stopped, leaving only the host.
        Assert.Single(left.Players);
        // left once: no second removal of a player already gone
        Play.Do("wait 1");
        lock (UnityEngine.Debug.Messages) Assert.DoesNotContain(UnityEngine.Debug.Messages, m => m.Contains("LobbyServiceException"));
    }

    [Fact]
    public void Editor_fast_login()
    {
        AuthenticationService.Instance.SignOut();
        // The editor flag logs in and enters a game without the login screen.
        Play.Boot("--editor");
        Play.Until(() => Scene == "Game");
        Assert.Equal("EDITOR", SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName);
        Assert.Equal(("Editor Lobby", true), (Joined.Name, Joined.IsPrivate));
        // Stored role "2" maps to PlayerRol.Medic in the local player info.
        Assert.Equal(("2", TORVAVOPlayerManager.PlayerRol.Medic), (Mine(L.playerRolKey), SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol));
        Assert.NotEqual("0", Joined.Data[L.lobbyGameStartKey].Value);
    }
}
