/*
 * Builds the lobby screen from code. A canvas holds a LobbyCanvasController and a
 * LobbyPanelController that point at each other. The panel's texts and buttons are wired straight
 * to the panel controller's methods, and its two windows, exercise selection and voice chat, are
 * handed to it as ESWC and VCMC. Member and exercise labels are built once as templates and given
 * to the controllers as prefabs.
 */
using I2.Loc;
using UnityEditor.Events;
using UnityEngine;

namespace Host
{
    /// <summary>Builds the Lobby scene's objects.</summary>
    public static class LobbyBuilder
    {
        public static void Build()
        {
            var canvas = B.Canvas("Canvas", null, true);
            var lcc = canvas.gameObject.AddComponent<LobbyCanvasController>();
            // lcc exists before the panel is added so the panel's setup can point back to it. The
            // same line also stores the panel in lcc.lpc.
            var lpc = lcc.lpc = B.Add<LobbyPanelController>("Lobby", canvas.transform, l => l.lcc = lcc);
            // prefabs sits under the panel, and the member and exercise templates are parented
            // there, apart from the Members and List objects.
            Transform p = lpc.transform, prefabs = B.Holder(p);
            B.Add<FastLoginLobby>("FastLogin", null);

            // Lobby data, host actions, ready, role, leave and voice chat
            lpc.lobbyNameText = B.Text("Name", p);
            lpc.lobbyCodeText = B.Text("Code", p);
            lpc.lobbyVisibilityText = B.Text("Visibility", p);
            lpc.lobbyExerciseText = B.Text("Exercise", p);
            lpc.startGameBtn = B.Button("StartButton", p, lpc.StartGame, "Start").gameObject;
            lpc.changeExerciseBtn = B.Button("ExerciseButton", p, lpc.OpenExerciseSelectionWindow, "Change exercise").gameObject;
            lpc.playerReadyButton = B.Button("ReadyButton", p, lpc.ChangePlayerReadyValue, "Ready?").gameObject;
            // The ready icon is a child of the ready button, so deactivating the button's object
            // also hides the icon.
            lpc.playerReadyIcon = B.Text("ReadyIcon", lpc.playerReadyButton.transform, "Ready").gameObject;
            lpc.rolSelector = B.Dropdown("Role", p, lpc.ChangePlayerRolValue).gameObject.AddComponent<LocalizeDropdown>();
            // Leave and the two voice buttons are only wired to the panel controller and are not
            // stored in any of its fields.
            B.Button("LeaveButton", p, lpc.LeaveLobby, "Leave");
            B.Button("VoiceButton", p, lpc.SwitchVoiceChat, "Voice on/off");
            lpc.voiceChatMutedIcon = B.Text("VoiceMutedIcon", p, "Muted").gameObject;
            B.Button("VoiceMenuButton", p, lpc.OpenVoiceChatMenuWindow, "Voice chat");
            lpc.lobbyMembersParent = B.Go("Members", p).transform;

            // Member label prefab
            var m = B.Add<LobbyMemberLabelController>("Member", prefabs);
            Transform mt = m.transform;
            m.MemberName = B.Text("Name", mt);
            m.MemberConnectionMode = B.Text("Connection", mt);
            m.MemberRol = B.Text("Role", mt);
            m.MemberVRMode = B.Text("VRMode", mt);
            m.MemberInteractor = B.Text("Interactor", mt);
            m.playerReadyIcon = B.Text("ReadyIcon", mt, "Ready").gameObject;
            m.playerNotReadyIcon = B.Text("NotReadyIcon", mt, "Not ready").gameObject;
            // Each member label carries its own kick button, wired to that label's own controller.
            m.kickPlayerButton = B.Button("KickButton", mt, m.KickPlayerFromLobbyBtn, "Kick").gameObject;
            lpc.lobbyMemberLabelPrefab = m.gameObject;

            // Exercise window: filter area, list, label prefab
            var w = lpc.ESWC = B.Add<LobbyExerciseSelectionlWindowController>("Exercises", p, x => x.lcc = lcc);
            var f = B.Add<GenericSearchFilterAreaController>("Filter", w.transform);
            // One input serves as both the filter area's field and the window's
            // exerciseFilterField.
            f.inputField = w.exerciseFilterField = B.Input("Field", f.transform);
            f.searchButton = B.Button("SearchButton", f.transform, f.Search, "Search").gameObject;
            // Search and Refresh both call f.Search, whose onSearch event is routed to
            // FilterExercises on the next line.
            f.refreshButton = B.Button("RefreshButton", f.transform, f.Search, "Refresh").gameObject;
            UnityEventTools.AddPersistentListener(f.onSearch, w.FilterExercises);
            // The typed text is ignored, and every edit just makes the filter area recheck its
            // field.
            UnityEventTools.AddPersistentListener(f.inputField.onValueChanged, _ => f.CheckInputField());
            w.lobbyExercisesParent = B.Go("List", w.transform).transform;
            B.Button("CloseButton", w.transform, lpc.CloseExerciseSelectionWindow, "Close");
            var e = B.Add<LobbyExerciseLabelController>("Exercise", prefabs);
            e.exerciseID = B.Text("Id", e.transform);
            e.exerciseDescription = B.Text("Description", e.transform);
            B.Button("SelectButton", e.transform, e.SelectExercise, "Select");
            w.lobbyExerciseLabelPrefab = e.gameObject;

            // Voice chat window
            var v = lpc.VCMC = B.Add<VoiceChatMenuController>("VoiceChat", p);
            v.voiceChatMutedIcon = B.Text("MutedIcon", v.transform, "Muted").gameObject;
            v.voiceChatVolumeText = B.Text("Volume", v.transform);
            // Close calls the panel controller's method rather than one on the voice chat window
            // itself.
            B.Button("CloseButton", v.transform, lpc.CloseVoiceChatMenuWindow, "Close");
        }
    }
}
