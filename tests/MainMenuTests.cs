/*
 * Covers boot and sign-in, login by user code against the portal process, the main menu's panels,
 * offline play up to the Game scene, and the pop-ups. Boot signs out and restarts, LogIn types a
 * code and waits until the processing pop-up is gone, and LoggedIn starts a Portal before booting
 * so that the login request has a server to answer it. Panels.Where(Open) lists exactly which menu
 * panels exist under the canvas, and PopUp reads the current pop-up from the "Pop-up:" line of
 * Play.Screen. Tests that start a Portal stop it through using, or earlier by disposing it
 * themselves.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Host;
using TMPro;
using Unity.Services.Authentication;
using Unity.Services.Bellelia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TORVAVOPlayerManager;

// Boot and sign-in, login by user code against the portal stand-in, the main
// menu's panels, offline play up to the Game scene, and the pop-ups.
public class MainMenuTests
{
    /// <summary>
    /// The order matters: the navigation test skips the first two entries, Login and
    /// ConnectionOptions.
    /// </summary>
    static readonly string[] Panels = { "Login", "ConnectionOptions", "StartHosting", "JoinLobbyByCode", "SearchLobbies", "OfflineMode" };
    static PlayerInfo Player => SAIM.S.TORVAVOPlayer.GetPlayerInfo();
    static bool Open(string panel) => Commands.Find("Canvas/" + panel) != null;
    /// <summary>
    /// Substring(8) drops the "Pop-up: " prefix, so "Pop-up: none" gives "none". First throws if
    /// the screen has no such line.
    /// </summary>
    static string PopUp => Play.Screen.Split('\n').First(l => l.StartsWith("Pop-up: ")).Substring(8).Trim();
    static TMP_Dropdown Dropdown(string name) => Commands.Find("Canvas/OfflineMode/Parameters/" + name).GetComponent<TMP_Dropdown>();

    // Each boot starts signed out, as a fresh run of the program does.
    static void Boot(params string[] options) { AuthenticationService.Instance.SignOut(); Play.Boot(options); }

    static void LogIn(string code)
    {
        Play.Do("type Canvas/Login/UserCode " + code, "click Canvas/Login/LogInButton");
        // Returns once the processing pop-up has gone, whether the login succeeded or failed.
        Play.Until(() => !PopUp.StartsWith("Processing"));
    }

    static Portal LoggedIn(params string[] options)
    {
        var portal = new Portal();
        Boot(options);
        LogIn("ENF001");
        Play.Until(() => Open("ConnectionOptions"));
        return portal;
    }

    /// <summary>The portal stand-in, stopped (and its port freed) on dispose.</summary>
    sealed class Portal : IDisposable
    {
        readonly Process p = Play.Portal();
        /// <summary>
        /// Kills only a process that is still running, so disposing early and again at the end of a
        /// using is harmless.
        /// </summary>
        public void Dispose() { if (!p.HasExited) { p.Kill(); p.WaitForExit(); } }
    }

    [Fact]
    public void Boot_and_sign_in()
    {
        bool authorized = false;
        Action<Scene, LoadSceneMode> onBoot = (scene, mode) =>
        {
            // The handler is attached when the Boot scene loads, before the user is authorized,
            // and records whether the Bellelia service was already initialized at that moment.
            if (scene.name == "Boot") SAIM.S.TORVAVOAuth.OnUserAuthorized += (s, e) => authorized = BelleliaService.Instance.IsInitialized;
        };
        SceneManager.sceneLoaded += onBoot;
        try { Boot(); }
        finally { SceneManager.sceneLoaded -= onBoot; }

        Assert.True(authorized);
        Assert.True(SAIM.S.TORVAVOAuth.IsPlayerSigned());
        Assert.True(AuthenticationService.Instance.IsSignedIn);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Login" }, Panels.Where(Open));
        Assert.Equal(PlayerVRMode.NoVR, Player.VRMode);
        Assert.Empty(Engine.Exceptions);

        // With a headset the player starts in VR.
        Boot("--vr");
        Assert.Equal(PlayerVRMode.VR, Player.VRMode);
    }

    [Fact]
    public void Login_by_user_code()
    {
        using var portal = LoggedIn();
        Assert.Equal(new[] { "ConnectionOptions" }, Panels.Where(Open));
        // Name, token and backend id all come from the portal's answer for the code.
        Assert.Equal(("enfermera01", "token-enf001", 101UL), (Player.loggedUserName, Player.loggedUserAccessToken, Player.backendID));
        Assert.Equal("none", PopUp);

        // LogOut clears the name only and the Login field is blank again.
        Play.Do("click Canvas/ConnectionOptions/LogOutButton");
        Assert.Equal(new[] { "Login" }, Panels.Where(Open));
        // Logging out clears the name but keeps the access token.
        Assert.Equal(("", "token-enf001"), (Player.loggedUserName, Player.loggedUserAccessToken));
        Assert.Equal("", Commands.Find("Canvas/Login/UserCode").GetComponent<TMP_InputField>().text);
    }

    [Fact]
    public void Login_refusals_show_their_message_and_stay_on_Login()
    {
        using var portal = new Portal();
        Boot();
        LogIn("NOBODY");
        Assert.Equal("ErrorPanel Usuario no autorizado.", PopUp);
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton");

        // A blank code asks for the field and sends nothing.
        portal.Dispose();
        LogIn("   ");
        Assert.Equal("ErrorPanel Rellena todos los campos.", PopUp);
        // Whitespace counts as blank, and the processing text never shows, so no request was
        // started.
        Assert.DoesNotContain("Iniciando sesión", Play.Screen);
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton");

        // The portal down: the generic failure.
        LogIn("ENF001");
        Assert.Equal("ErrorPanel No se ha podido iniciar sesión.", PopUp);
        Assert.Equal(new[] { "Login" }, Panels.Where(Open));
        Assert.Equal("", Player.loggedUserName);
    }

    [Fact]
    public void Login_editor_bypass_names_the_player_without_the_portal()
    {
        Boot("--editor", "--no-fastLogIn", "--baypassLoginInEditor");
        LogIn("Ana");
        Assert.True(Open("ConnectionOptions"));
        Assert.Equal("Ana", Player.loggedUserName);
        // The bypass gives a backend id somewhere from 0 to 9999 without asking the portal.
        Assert.InRange(Player.backendID, 0UL, 9999UL);
        Assert.Equal("none", PopUp);
    }

    [Fact]
    public void Main_menu_navigation()
    {
        using var portal = LoggedIn();
        foreach (string panel in Panels.Skip(2))
        {
            Play.Do($"click Canvas/ConnectionOptions/{panel}Button");
            // Panels may open with a loading pop-up, so the test waits for it to clear before
            // checking.
            Play.Until(() => PopUp == "none");
            Assert.Equal(new[] { panel }, Panels.Where(Open));
            Play.Do($"click Canvas/{panel}/BackButton");
            Assert.Equal(new[] { "ConnectionOptions" }, Panels.Where(Open));
        }

        Play.Do("click Canvas/ExitButton");
        Assert.Equal("ConfirmationPanel ¿Seguro que quieres salir de la aplicación?", PopUp);
        Play.Do("click Canvas/ConfirmationPanel(Clone)/CancelButton");
        Assert.Equal("none", PopUp);
        // Cancelling the exit confirmation leaves the application running.
        Assert.False(Application.HasQuit);

        Play.Do("click Canvas/ConnectionOptions/PlaySoloButton");
        // The null-conditional operators let polling go on before the game's managers exist.
        Play.Until(() => NetGameManager.S?.netPlayers.Count == 1 && GameTests.Gc?.pendingInteractions.Count > 0);
        Assert.Equal(PlayerConnection.Offline, Player.connection);
    }

    [Fact]
    public void Offline_play()
    {
        using var portal = LoggedIn();
        Play.Do("click Canvas/ConnectionOptions/OfflineModeButton", "click Canvas/OfflineMode/ChooseExerciseButton");
        string labels = "Canvas/OfflineMode/ExerciseWindow/Exercises/ExerciseLabel(Clone)/";
        // The unfiltered list holds exactly two labels: [2] exists and [3] does not.
        Assert.True(Play.Shows("ExerciseLabel(Clone)[2]/Id:") && !Play.Shows("ExerciseLabel(Clone)[3]"));

        Play.Do("type Canvas/OfflineMode/ExerciseWindow/Filter/Field FIEBRE", "click Canvas/OfflineMode/ExerciseWindow/Filter/SearchButton");
        Assert.True(Play.Shows(labels + "Id: 2"));
        Assert.False(Play.Shows(labels + "Id: 1"));
        Play.Do("click " + labels + "SelectButton");
        Assert.Null(Commands.Find("Canvas/OfflineMode/ExerciseWindow"));
        Assert.True(Play.Shows("Canvas/OfflineMode/Exercise: 2"));

        Play.Do("choose Canvas/OfflineMode/Parameters/Role 2", "click Canvas/OfflineMode/StartButton");
        Play.Until(() => SceneManager.GetActiveScene().name == "Game");
        // The label showed Id 2, while the stored exercise is 1, the displayed value minus one.
        // Role 2 gives Medic.
        Assert.Equal((1, PlayerConnection.Offline, PlayerRol.Medic), (SAIM.S.TORVAVOPlayer.GetOfflineExercise(), Player.connection, Player.rol));
    }

    [Fact]
    public void Offline_parameters_show_the_player_and_set_it()
    {
        using var portal = LoggedIn();
        Play.Do("click Canvas/ConnectionOptions/OfflineModeButton");
        Assert.Equal(new[] { "Auxiliar de enfermería", "Enfermero/a", "Médico/a" }, Dropdown("Role").options.Select(o => o.text));
        // Index 1, the no-VR option, is preselected for a player booted without a headset.
        Assert.Equal((1, "Sin realidad virtual"), (Dropdown("VRMode").value, Dropdown("VRMode").captionText.text));
        Assert.Equal(2, Dropdown("Interactor").options.Count);

        Play.Do("choose Canvas/OfflineMode/Parameters/VRMode 0", "choose Canvas/OfflineMode/Parameters/Interactor 1");
        Assert.Equal((PlayerVRMode.VR, InteractorMode.Spectator), (Player.VRMode, Player.InteractorMode));
    }

    [Fact]
    public void Offline_on_Android_offers_no_NoVR_mode()
    {
        using var portal = LoggedIn("--android");
        Play.Do("click Canvas/ConnectionOptions/OfflineModeButton");
        // On Android the VR mode dropdown holds the VR option only.
        Assert.Equal(new[] { "Realidad virtual" }, Dropdown("VRMode").options.Select(o => o.text));
    }

    [Fact]
    public void Pop_ups()
    {
        Boot();
        // Processing shows while the login is under way.
        Commands.SettleSeconds = 0;
        Play.Do("type Canvas/Login/UserCode ENF001", "click Canvas/Login/LogInButton");
        Assert.Equal("ProcessingPanel Iniciando sesión...", PopUp);
        Play.Until(() => PopUp == "ErrorPanel No se ha podido iniciar sesión.");
        // The short wait lets the closed panel go before the pop-up line is read.
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton", "wait 0.1");
        Assert.Equal("none", PopUp);

        var popUps = SAIM.S.TORVAVOPopUp;
        popUps.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.FeedBack, "PuntuationsSended");
        Assert.Equal("FeedBackPanel Puntuación enviada.", PopUp);
        Play.Do("click Canvas/FeedBackPanel(Clone)/CloseButton", "wait 0.1");
        Assert.Equal("none", PopUp);

        // A confirmation needs its action; with one, Confirm runs it once and locks the panel.
        popUps.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, "SureCloseApp");
        // Without an action, no confirmation panel appears at all.
        Assert.Equal("none", PopUp);
        int confirmed = 0;
        popUps.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Confirmation, "SureCloseApp", () => confirmed++);
        // Clicking Confirm twice runs the action once, because the first click locks the panel.
        Play.Do("click Canvas/ConfirmationPanel(Clone)/ConfirmButton", "click Canvas/ConfirmationPanel(Clone)/ConfirmButton");
        Assert.Equal(1, confirmed);

        // The exit confirmation quits.
        popUps.CloseCurrentPopUpPanel();
        Play.Do("wait 0.1", "click Canvas/ExitButton", "click Canvas/ConfirmationPanel(Clone)/ConfirmButton");
        // Confirming the exit panel opened by ExitButton quits the application.
        Assert.True(Application.HasQuit);
    }
}
