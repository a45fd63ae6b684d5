/*
 * Drives the Game scene as a user would, through Play's text commands (click, type, choose, look,
 * mouse, slide, key, wait) and Play.Until polls, and checks the network start, the step flow,
 * scoring, score submission, and the patient and monitor. Offline signs in through a portal
 * process, kills it, and starts the game from the Offline panel. Online keeps the portal running,
 * sets the role and exercise on the player manager, and hosts a lobby that starts the game at
 * once; the caller must kill the returned process. GameClientTests reuses the small static
 * helpers.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json;
using Host;
using HurricaneVR.Framework.Core.UI;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using Xunit;
using static BackEndDataStructures.Parser;
using Rol = TORVAVOPlayerManager.PlayerRol;
using State = Interaction.State;

/// <summary>
/// The Game scene, started from the main menu's Offline panel or as a lobby host.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The controller is looked up on every call, so it is null until the Game scene has one;
    /// Started and the client test poll for it.
    /// </summary>
    internal static UT6GameController Gc => Object.FindAnyObjectByType<UT6GameController>();
    /// <summary>
    /// The key is the interaction id, the same number the tests use in the IntN scene paths and the
    /// Interacciones/intN terms.
    /// </summary>
    internal static Interaction I(int id) => Interaction.interactions[id];
    internal static T Get<T>(string path) where T : Component => Commands.Find(path).GetComponent<T>();
    /// <summary>
    /// A path counts as shown exactly when Commands.Find returns an object for it. Get uses the
    /// same lookup and expects it to succeed.
    /// </summary>
    internal static bool Active(string path) => Commands.Find(path) != null;
    internal static string T(string term) => I2.Loc.LocalizationManager.GetTranslation(term);
    /// <summary>
    /// The screen is compared with the translated pop-up text, so the check follows the current
    /// language rather than a fixed string.
    /// </summary>
    internal static bool Says(string key) => Play.Shows(T("PopUpMessages/" + key));
    internal static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Clicks the resolve button until the zero-based step reaches at least the target. Steps can
    /// pass on their own, so the step can end past the target: in the Medic test, ResolveUntil(2)
    /// ends at step 7.
    /// </summary>
    internal static void ResolveUntil(int step) { while (Gc.currentStep.Value < step) Play.Do("click Pizarra/ResolveStepButton"); }

    /// <summary>
    /// Signs out first so each test logs in from scratch. Then it boots, enters the user code and
    /// waits for the connection options panel.
    /// </summary>
    static void LogIn(string code)
    {
        AuthenticationService.Instance.SignOut();
        Play.Boot();
        Play.Do("type Canvas/Login/UserCode " + code, "click Canvas/Login/LogInButton");
        Play.Until(() => Active("Canvas/ConnectionOptions"));
    }

    /// <summary>
    /// The game counts as started once the controller exists and either an interaction is pending
    /// or the step is past 0. The spectator host starts at step 10, which the second condition
    /// covers.
    /// </summary>
    static void Started() => Play.Until(() => Gc != null && (Gc.pendingInteractions.Count > 0 || Gc.currentStep.Value > 0));

    /// <summary>Signs in and starts from the Offline panel with the role, exercise and VR mode chosen there.</summary>
    internal static void Offline(Rol rol, int exercise = 0, bool vr = false)
    {
        // The portal is needed only for the login and is killed before play. The offline game
        // therefore shows no pop-up after the exercise ends, as Scoring checks.
        using (var portal = Play.Portal()) { LogIn("ENF001"); portal.Kill(); }
        // The role's enum value is used as the dropdown index.
        Play.Do("click Canvas/ConnectionOptions/OfflineModeButton", "choose Canvas/OfflineMode/Parameters/Role " + (int)rol);
        // Option 0 of VRMode gives the VR player; without this choice the panel's default gives
        // the desktop player.
        if (vr) Play.Do("choose Canvas/OfflineMode/Parameters/VRMode 0");
        // Exercise 0 keeps the panel's default. Any other exercise is searched for by its number,
        // and the label found at the result path is selected.
        if (exercise > 0)
            Play.Do("click Canvas/OfflineMode/ChooseExerciseButton", "type Canvas/OfflineMode/ExerciseWindow/Filter/Field " + exercise,
                "click Canvas/OfflineMode/ExerciseWindow/Filter/SearchButton", "click Canvas/OfflineMode/ExerciseWindow/Exercises/ExerciseLabel(Clone)/SelectButton");
        Play.Do("click Canvas/OfflineMode/StartButton");
        Started();
    }

    /// <summary>Signs in with the code and hosts a lobby with the role and exercise, started as the lobby starts it; the portal stays up.</summary>
    static Process Online(Rol rol, string code = "ENF001", int exercise = 0)
    {
        // The portal stays up for the whole test because the lobby game sends scores to it.
        // Callers kill it, and Score_submission then reads its output.
        var portal = Play.Portal();
        LogIn(code);
        // The role and exercise are set directly on the player manager, not through the menu,
        // before hosting, so the lobby game starts with them.
        SAIM.S.TORVAVOPlayer.SetPlayerRol(rol);
        SAIM.S.TORVAVOPlayer.SetOfflineExercise(exercise);
        // The callback starts the game at once, so the host begins without waiting for anyone to
        // join.
        SAIM.S.TORVAVOLobby.StarHostingLobby("Sala", false, () => SAIM.S.TORVAVOLobby.StartGame(null, null), null);
        Started();
        return portal;
    }

    // The board's labels: description, points, OK shown, KO shown
    static (string, string, bool, bool)[] Labels() => Commands.Find("Pizarra/Solutions/Scroll/Content").GetComponentsInChildren<SolutionPrefabControl>()
        .Select(l => (l.descriptionTxt.GetComponent<TMPro.TMP_Text>().text, l.puntuationTxt.text, l.okGo.activeSelf, l.koGo.activeSelf)).ToArray();
    /// <summary>
    /// Builds the expected label for an interaction: OK shows for any score other than 0.00, and KO
    /// only for 0.00. For example, Label(9, "1.88") is (the translated int9 text, "1.88", true,
    /// false).
    /// </summary>
    static (string, string, bool, bool) Label(int id, string points) => (T("Interacciones/int" + id), points, points != "0.00", points == "0.00");

    [Fact]
    public void Game_start_on_the_network()
    {
        Offline(Rol.Nurse);
        var nm = NetworkManager.Singleton;
        var address = nm.GetComponent<UnityTransport>().ConnectionData;
        // Even offline, the game runs as a Netcode host on the local address, port 7000.
        Assert.True(nm.IsHost);
        Assert.Equal(("127.0.0.1", (ushort)7000), (address.Address, address.Port));
        // Players are keyed by user id (101 for ENF001, as the Grade line in Score_submission
        // shows), and the host's netcode id is 0.
        Assert.Equal(0ul, NetGameManager.S.netPlayers[101].netID);
        var player = nm.LocalClient.PlayerObject;
        Assert.Equal("PlayerNoVR(Clone)", player.name);
        Assert.True(player.IsOwner && Active("PlayerNoVR(Clone)/NoVR/Interactor"));
        // The desktop player has no VR part, its Body is not shown, and there is no rig. Body is
        // still reached below through transform.Find, so it exists even though Active reports it
        // absent.
        Assert.False(Active("PlayerNoVR(Clone)/VR") || Active("PlayerNoVR(Clone)/Body") || Active("VRRig"));
        Assert.False(player.GetComponent<SetPlayerName>().playerNameLabel.enabled);
        Assert.Equal("Nurse", player.transform.Find("Body").GetComponent<Renderer>().sharedMaterial.name);
        // The main camera sits under the player object, and the board's canvas renders with that
        // same camera.
        Assert.Same(player.transform, Camera.main.transform.root);
        Assert.Same(Camera.main, Get<Canvas>("Pizarra").worldCamera);
        // Desktop play uses the Input System UI module with the HVR module off, the reverse of the
        // VR test.
        Assert.True(Get<InputSystemUIInputModule>("EventSystem").enabled);
        Assert.False(Get<HVRInputModule>("EventSystem").enabled);
    }

    [Fact]
    public void A_VR_player_gets_the_VR_prefab_the_rig_and_the_VR_input()
    {
        Offline(Rol.Nurse, vr: true);
        Assert.Equal("PlayerVR(Clone)", NetworkManager.Singleton.LocalClient.PlayerObject.name);
        // VR mode uses the VR part of the prefab and adds the rig, whose camera becomes the main
        // camera.
        Assert.True(Active("PlayerVR(Clone)/VR") && !Active("PlayerVR(Clone)/NoVR") && Active("VRRig/LeftHand"));
        Assert.Same(Get<Camera>("VRRig/Camera"), Camera.main);
        var hvr = Get<HVRInputModule>("EventSystem");
        Assert.True(hvr.enabled && !hvr.GetComponent<InputSystemUIInputModule>().enabled);
        // Both the board and the Int10 panel are registered as UI canvases of the HVR module.
        Assert.Contains(Get<Canvas>("Pizarra"), hvr.UICanvases);
        Assert.Contains(Get<Canvas>("Int10/Panel"), hvr.UICanvases);
    }

    [Fact]
    public void A_lobby_host_starts_on_the_relay_admits_only_lobby_members_and_a_spectator_cannot_interact()
    {
        // PROF01 hosts as a spectator, so the player gets a camera but no interactor.
        using var portal = Online(Rol.Spectator, "PROF01");
        var nm = NetworkManager.Singleton;
        Assert.True(nm.IsHost);
        // Hosting through a lobby switches the transport to Relay, unlike the offline start on
        // 127.0.0.1.
        Assert.Equal(UnityTransport.ProtocolType.RelayUnityTransport, nm.GetComponent<UnityTransport>().Protocol);
        Assert.True(Active("PlayerNoVR(Clone)/NoVR/Head/Camera") && !Active("PlayerNoVR(Clone)/NoVR/Interactor"));

        var response = new NetworkManager.ConnectionApprovalResponse { Pending = true, CreatePlayerObject = true };
        // The approval payload is read as the joining player's id. An id that is not a lobby
        // member is refused: Pending and CreatePlayerObject are cleared and the reason string is
        // set.
        nm.ConnectionApprovalCallback(new NetworkManager.ConnectionApprovalRequest { Payload = Encoding.ASCII.GetBytes("desconocido"), ClientNetworkId = 4 }, response);
        Assert.Equal((false, false, false, "ERROR: Unathorized"), (response.Approved, response.Pending, response.CreatePlayerObject, response.Reason));
        // the member coming back on another connection keeps one entry
        response = new NetworkManager.ConnectionApprovalResponse { Pending = true };
        // The payload here is the host's own player id, which is a member, so the connection is
        // approved and the single netPlayers entry now carries netcode id 4.
        nm.ConnectionApprovalCallback(new NetworkManager.ConnectionApprovalRequest { Payload = Encoding.ASCII.GetBytes(AuthenticationService.Instance.PlayerId), ClientNetworkId = 4 }, response);
        Assert.True(response.Approved && !response.Pending);
        Assert.Equal(4ul, NetGameManager.S.netPlayers.Values.Single().netID);
        portal.Kill();
    }

    [Fact]
    public void Exit_goes_back_to_the_main_menu()
    {
        Offline(Rol.Nurse);
        Play.Do("click Pizarra/ExitButton");
        Play.Until(() => Scene == "MainMenu" && Active("Canvas/ConnectionOptions"));
        // Leaving the Game scene also removes the network manager, so no Singleton remains.
        Assert.Null(NetworkManager.Singleton);
    }

    [Fact]
    public void A_host_exiting_closes_the_lobby_and_goes_back_to_the_main_menu()
    {
        using var portal = Online(Rol.Nurse);
        string lobby = SAIM.S.TORVAVOLobby.GetJoinedLobby().Id;
        Play.Do("click Pizarra/ExitButton");
        // Exiting as host leaves the lobby and stops the network before the scene changes.
        Play.Until(() => SAIM.S.TORVAVOLobby.GetJoinedLobby() == null && !NetworkManager.Singleton.IsListening);
        // The lobby is gone from the service. ThrowsAny is used because Wait wraps the service
        // exception in an AggregateException.
        Assert.ThrowsAny<System.Exception>(() => Unity.Services.Lobbies.LobbyService.Instance.GetLobbyAsync(lobby).Wait());
        Play.Until(() => Scene == "MainMenu" && Active("Canvas/ConnectionOptions"), 5);
        portal.Kill();
    }

    [Fact]
    public void Exercise_steps()
    {
        Offline(Rol.Nurse);
        // At step 1 only interaction 1 can be used, while 2, 3, 12 and 23 are already visible.
        Assert.Equal(State.Interactable, I(1).actualState.Value);
        Assert.All(new[] { 2, 3, 12, 23 }, id => Assert.Equal(State.Visible, I(id).actualState.Value));
        // The board counts exercises and steps from 1, while the statement comes from Ejercicios/0
        // for exercise index 0.
        foreach (string shown in new[] { "Pizarra/ExerciseNumber: 1", "Pizarra/StepNumber: 1", "Pizarra/Statement: " + T("Ejercicios/0") })
            Assert.Contains(shown, Play.Screen);
        // Offline there is no way back to a lobby, and the end button waits for the last step.
        Assert.False(Active("Pizarra/BackToLobbyButton") || Active("Pizarra/EndExerciseButton"));
        // The T shortcut does nothing outside the editor, so the step stays; once SetEditor(true)
        // is set, the same key resolves the step.
        Play.Do("key T");
        Assert.Equal(State.Interactable, I(1).actualState.Value);
        Application.SetEditor(true);
        Play.Do("key T");
        // step 2: the Nurse's interaction waits, the Assistant's (none playing) is resolved at once
        Assert.Equal((1, State.Done, false), (Gc.currentStep.Value, I(1).actualState.Value, I(1).resolvedCorrectly.Value));
        Assert.Equal(new[] { I(2) }, Gc.pendingInteractions);
        Assert.Equal(State.Done, I(3).actualState.Value);
        Assert.Contains("Pizarra/StepNumber: 2", Play.Screen);
        // Showing the solutions lists the current step's interactions, 2 and 3, and hides the
        // button itself.
        Play.Do("click Pizarra/ShowSolutionsButton");
        Assert.Equal(new[] { T("Interacciones/int2"), T("Interacciones/int3") }, Labels().Select(l => l.Item1));
        Assert.False(Active("Pizarra/ShowSolutionsButton"));
        // Resolving the only pending interaction by looking at it and clicking completes the step,
        // moves to index 2 and closes the solutions list.
        Play.Do("look Int2/Trigger", "mouse left");
        Assert.Equal((2, true), (Gc.currentStep.Value, I(2).resolvedCorrectly.Value));
        Assert.False(Active("Pizarra/Solutions"));
        // The resolve button moves exactly one step on.
        Play.Do("click Pizarra/ResolveStepButton");
        Assert.Equal(3, Gc.currentStep.Value);
        // The steps have indices 0 to 9, and index 10 means the exercise is over: every
        // interaction is done, the scores show, and only the end button is left.
        ResolveUntil(10);
        Assert.All(Interaction.interactions.Values, i => Assert.Equal(State.Done, i.actualState.Value));
        Assert.True(Active("Pizarra/PuntuationsTitle") && Active("Pizarra/EndExerciseButton") && !Active("Pizarra/ResolveStepButton"));
    }

    [Fact]
    public void Steps_with_no_player_of_their_roles_resolve_at_once()
    {
        Offline(Rol.Medic);
        // The loop stops once the step is at least 2, but by then the steps without a Medic
        // interaction have already passed.
        ResolveUntil(2);
        // steps 3 to 7 hold no Medic interaction: they pass at once, unscored, up to the Medic's quizzes
        Assert.Equal(7, Gc.currentStep.Value);
        // Index 7 waits on the Medic's interactions 10 and 11, while 12, from a later step, stays
        // visible.
        Assert.Equal(new[] { I(10), I(11) }, Gc.pendingInteractions);
        Assert.All(new[] { 4, 5, 6, 7, 8, 9 }, id => Assert.Equal((State.Done, false), (I(id).actualState.Value, I(id).resolvedCorrectly.Value)));
        Assert.Equal(State.Visible, I(12).actualState.Value);
    }

    [Fact]
    public void Back_to_the_lobby_resets_the_start_key()
    {
        using var portal = Online(Rol.Nurse);
        // Only an online host has this button.
        Play.Do("click Pizarra/BackToLobbyButton");
        Assert.True(Says("GoingBackToLobby"));
        Play.Until(() => Scene == "Lobby" && Active("Canvas/Lobby"));
        // Back in the lobby, the start key in the lobby data is "0" again.
        Assert.Equal("0", SAIM.S.TORVAVOLobby.GetJoinedLobby().Data[SAIM.S.TORVAVOLobby.lobbyGameStartKey].Value);
        portal.Kill();
    }

    [Fact]
    public void Scoring()
    {
        Offline(Rol.Nurse);
        // Int1 is resolved before any solution is shown, so it scores.
        Play.Do("look Int1/Trigger", "mouse left");
        // Int2 is resolved only after the solutions were shown, so it scores 0.00 even though it
        // counts as correct.
        Play.Do("click Pizarra/ShowSolutionsButton", "look Int2/Trigger", "mouse left");
        ResolveUntil(6);
        // The sliders take the monitor's values for exercise 0 (FC 78, FR 16, SpO2 97, as the
        // no-nurse test shows), so int9 scores, and the step index is then 9.
        Play.Do("slide Int9/Panel/Content/FC 78", "slide Int9/Panel/Content/FR 16", "slide Int9/Panel/Content/SPO2 97", "click Int9/Panel/Validate");
        Assert.Equal(9, Gc.currentStep.Value);
        Play.Do("look Int23/Trigger", "mouse left", "click Pizarra/EndExerciseButton");
        // the Nurse's share of 10 (notes sum 8): done by this player and not shown
        Assert.Equal(new[] { Label(1, "1.25"), Label(2, "0.00"), Label(4, "0.00"), Label(6, "0.00"), Label(7, "0.00"), Label(8, "0.00"), Label(9, "1.88"), Label(23, "1.25") }, Labels());
        // The scores are consistent with notes out of 8 scaled to 10: 1.25 is 1/8 of 10, 1.88
        // shows 1.875, and 4.38 is 1.25 + 1.875 + 1.25 = 4.375 with two decimals.
        Assert.Contains("Pizarra/Total: 4.38", Play.Screen);
        Assert.True(I(2).resolvedCorrectly.Value);
        Assert.False(Active("Pizarra/EndExerciseButton"));
        // Offline nothing is sent, so no pop-up follows the end.
        Assert.Contains("Pop-up: none", Play.Screen);
        // With a zero total, the rule of three returns 0 instead of dividing.
        Assert.Equal(0, UT6GameController.RuleOf3(0, 0, 10));
    }

    [Fact]
    public void Score_submission()
    {
        // This is not in a using block because the test kills the portal itself and then reads its
        // standard output.
        var portal = Online(Rol.Nurse);
        Play.Do("look Int1/Trigger", "mouse left");
        ResolveUntil(10);
        Play.Do("click Pizarra/EndExerciseButton");
        Play.Until(() => Says("PuntuationsSended"));
        portal.Kill();
        portal.WaitForExit();
        // After WaitForExit, ReadToEnd gets the whole output, which must hold exactly one Grade
        // line with the user code, user id, exercise and JSON body.
        string grade = portal.StandardOutput.ReadToEnd().Split('\n').Single(l => l.StartsWith("Grade"));
        Assert.StartsWith("Grade user=ENF001 id=101 exercise=0 body=", grade);
        var body = JsonDocument.Parse(grade.Substring(grade.IndexOf("body=") + 5)).RootElement;
        // Only int1 was resolved by the player, so the final grade is its 1.25.
        Assert.Equal(("Nurse", 1.25), (body.GetProperty("role").GetString(), body.GetProperty("finalGrade").GetDouble()));
        // Items list only the Nurse's other interactions, 2, 4, 6, 7, 8 and 9; interactions 1 and
        // 23 have their own fields.
        Assert.Equal(new[] { 2, 4, 6, 7, 8, 9 }, body.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("itemId").GetInt32()));
        var wash = body.GetProperty("handWashInit");
        Assert.Equal((1, true, 1.25), (wash.GetProperty("itemId").GetInt32(), wash.GetProperty("correct").GetBoolean(), wash.GetProperty("grade").GetDouble()));
        Assert.Equal((23, false), (body.GetProperty("handWashEnd").GetProperty("itemId").GetInt32(), body.GetProperty("handWashEnd").GetProperty("correct").GetBoolean()));
    }

    [Fact]
    public void Score_submission_errors_show_their_message()
    {
        // ENF002 with exercise 1 gets the portal's not-assigned answer.
        using var portal = Online(Rol.Nurse, "ENF002", exercise: 1);
        ResolveUntil(10);
        Play.Do("click Pizarra/EndExerciseButton");
        Play.Until(() => Says("ExerciseNotAssignedToUser"));
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton");
        // A bad access token gives the general sending error.
        SAIM.S.TORVAVOPlayer.SetLoggedUserAccessToken("caducado");
        Gc.SendUserPuntuation(0, new List<ExerciseItem>());
        Play.Until(() => Says("ErrorSendingPuntuation"));
        Play.Do("click Canvas/ErrorPanel(Clone)/CloseButton");
        // With the portal gone, the send cannot connect, which shows its own message.
        portal.Kill();
        Gc.SendUserPuntuation(0, new List<ExerciseItem>());
        Play.Until(() => Says("PuntuationConnectionError"));
    }

    [Fact]
    public void The_evaluator_sees_everyones_scores()
    {
        using var portal = Online(Rol.Spectator, "PROF01");
        // The spectator host starts at index 10, the end, where the scores are shown.
        Assert.Equal(10, Gc.currentStep.Value);
        ExerciseItem Item(int id, bool correct) => new ExerciseItem { itemId = id, correct = correct, grade = 1.25f };
        // Adds one player's result, given as JSON, to the board.
        Gc.AddUserExerciseServerRpc(JsonUtility.ToJson(new SenderUserExercisePuntuation
        {
            userId = 101, exerciseId = 0, role = "Nurse", finalGrade = 2.5f, items = new[] { Item(2, true), Item(4, false) },
            handWashInit = Item(1, true), handWashEnd = Item(23, false),
        }));
        // The board shows a header row with user id, role and final grade, marked neither OK nor
        // KO. Then come hand-wash start, the items and hand-wash end, each scored 1.25 when
        // correct and 0.00 when not.
        Assert.Equal(new[] { ("ID usuario -> 101 :: Nurse", "2.50", false, false), Label(1, "1.25"), Label(2, "1.25"), Label(4, "0.00"), Label(23, "0.00") }, Labels());
        // The evaluator gets no total.
        Assert.False(Active("Pizarra/Total"));
        portal.Kill();
    }

    [Fact]
    public void Patient_and_devices()
    {
        Offline(Rol.Nurse, exercise: 1);
        var patient = Object.FindAnyObjectByType<PatientController>();
        // Exercise 1 uses only the male patient, in position 0.
        Assert.Equal(new[] { "Hombre" }, patient.characterAnimators.Where(a => a.gameObject.activeSelf).Select(a => a.name));
        Assert.All(patient.characterAnimators, a => Assert.Equal(0, a.GetInteger("PositionIndex")));
        Assert.True(Active("Patient/Hombre/Dedo/PulsiOximetro") && Active("Patient/TorsoDescubierto") && !Active("Patient/Ropa"));
        // the pulse oximeter starts on: no prop or cable, and the monitor is on with the initial constants
        Assert.False(Active("Monitor/PulsioximetroProp") || Active("Monitor/PulsioximetroLed") || Active("Monitor/CablePulsioximetro"));
        foreach (string shown in new[] { "FCValue: 112", "BPValue: 145/90", "SPO2Value: 89", "FRValue: 26", "TCValue: 38.2" })
            Assert.Contains("Monitor/UI/" + shown, Play.Screen);
        var mon = Object.FindAnyObjectByType<MonitorController>();
        // The waveform controllers run at the shown values, with BP at its systolic 145.
        Assert.Equal((112f, 145f, 89f, 26f), (mon.FCC.frecuencia, mon.BPC.frecuencia, mon.SPO2C.frecuencia, mon.FRC.frecuencia));
        Assert.False(Active("EnfermeraFake/Enfermera") || Active("Electrocardiografo/Papel"));
        ResolveUntil(2);
        // After step index 2, the ECG sticker gives the patient's gender and chest pain, with no
        // pacemaker.
        Assert.Contains("Electrocardiografo/Pegatina/Genero: " + T("Game/Hombre"), Play.Screen);
        Assert.True(Active("Electrocardiografo/Pegatina/DolorPrecordial") && !Active("Electrocardiografo/Pegatina/Marcapasos"));
        ResolveUntil(6);
        // the measurement started: with a nurse the ECG prints at once
        Assert.True(Active("Electrocardiografo/Papel"));
        // Validating with the monitor's current values, 112, 26 and 89, is correct.
        Play.Do("slide Int9/Panel/Content/FC 112", "slide Int9/Panel/Content/FR 26", "slide Int9/Panel/Content/SPO2 89", "click Int9/Panel/Validate");
        Assert.True(I(9).resolvedCorrectly.Value);
        var trace = Get<LineRenderer>("Monitor/UI/FC");
        // The FC trace has 50 points, and the wait ends when any of them leaves 0.
        Assert.Equal(50, trace.positionCount);
        Play.Until(() => Enumerable.Range(0, 50).Any(i => trace.GetPosition(i).y != 0), 5);
        ResolveUntil(9);
        // From step index 9, the monitor shows the later constants.
        foreach (string shown in new[] { "FCValue: 96", "BPValue: 145/90", "SPO2Value: 95", "FRValue: 20" })
            Assert.Contains("Monitor/UI/" + shown, Play.Screen);
        // at 0 beats a minute the trace goes flat (one sweep: 2 s)
        mon.SetFC(0);
        Play.Until(() => Enumerable.Range(0, 50).All(i => trace.GetPosition(i).y == 0), 5);
    }

    [Fact]
    public void Without_a_nurse_the_stand_in_shows_and_the_ECG_prints_after_10_seconds()
    {
        Offline(Rol.Medic);
        Assert.True(Active("EnfermeraFake/Enfermera") && Active("Patient/Mujer/Dedo/PulsiOximetro") && Active("Patient/Ropa"));
        // the pulse oximeter starts off: the monitor waits for the measurement
        Assert.True(Active("Monitor/PulsioximetroProp") && Active("Monitor/PulsioximetroLed") && Active("Monitor/CablePulsioximetro") && !Active("Monitor/UI"));
        ResolveUntil(2);
        // steps 3 to 7 passed at once: the pulse oximeter is on, the measurement started, the ECG prints 10 s after it
        Assert.True(Active("Patient/Mujer/Dedo/PulsiOximetro/Canvas"));
        foreach (string shown in new[] { "FCValue: 78", "BPValue: 120/80", "SPO2Value: 97", "FRValue: 16", "TCValue: 36.7" })
            Assert.Contains("Monitor/UI/" + shown, Play.Screen);
        // BP's controller runs at the systolic 120.
        Assert.Equal(120f, Object.FindAnyObjectByType<MonitorController>().BPC.frecuencia);
        Assert.Contains("Electrocardiografo/Pegatina/Genero: " + T("Game/Mujer"), Play.Screen);
        Assert.False(Active("Electrocardiografo/Papel"));
        // Waiting 9 and then up to 3 more brackets the 10 s delay after the measurement.
        Play.Do("wait 9");
        Play.Until(() => Active("Electrocardiografo/Papel"), 3);
    }
}

/// <summary>The network start for a lobby member: the client's start and its way back.</summary>
public class GameClientTests : LobbyPlay
{
    [Fact]
    public void A_lobby_member_starts_as_a_client_and_leaving_goes_back_to_the_main_menu()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        OtherStarts(lobby.Id, "JOIN01");
        // Waits for both the Game scene and the client connection.
        Play.Until(() => GameTests.Gc != null && NetworkManager.Singleton.IsConnectedClient);
        var nm = NetworkManager.Singleton;
        // This process is a client only, not a server, with netcode id 1.
        Assert.Equal((true, false, 1ul), (nm.IsClient, nm.IsServer, nm.LocalClientId));
        Assert.Equal(UnityTransport.ProtocolType.RelayUnityTransport, nm.GetComponent<UnityTransport>().Protocol);
        // Its netPlayers table holds only its own entry.
        Assert.Equal(1ul, NetGameManager.S.netPlayers.Values.Single().netID);
        // A member has no button to send the lobby back.
        Assert.False(GameTests.Active("Pizarra/BackToLobbyButton"));
        Play.Do("click Pizarra/ExitButton");
        Until("MainMenu", "Canvas/ConnectionOptions");
        Unity.Services.Lobbies.Models.Lobby left = null;
        As(s => left = s.GetLobbyAsync(lobby.Id).Result);
        // The lobby still exists after this member leaves, with one player left, so a member
        // leaving does not close it the way a host exit does.
        Assert.Single(left.Players);
    }
}
