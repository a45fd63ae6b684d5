/*
 * Builds the main menu scene from code. A canvas with a MainMenuCanvasController holds a language
 * dropdown, an exit button and panels made by Page, each registered in the controller's panel list
 * under its PanelName. Each panel's buttons call its own controller, except solo play, which calls
 * the canvas controller. Search areas come from Filter, localised dropdowns from LocDropdown, and
 * label templates reach their controllers as prefabs. Only after every panel exists are colour
 * components added to all buttons, including those in inactive panels, and the focus and reset
 * components added to the inputs.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Panel = MainMenuCanvasController.PanelName;

namespace Host
{
    /// <summary>Builds the MainMenu scene: the canvas with its six panels, the language choice and the exit button.</summary>
    public static class MainMenuBuilder
    {
        public static void Build()
        {
            Transform c = B.Canvas("Canvas", null, true).transform;
            var mm = c.gameObject.AddComponent<MainMenuCanvasController>();
            // Page appends each panel to this list, so the list must be set before the first Page
            // call below.
            mm.panelsAndGameobjects = new List<MainMenuCanvasController.PanelAndGameobject>();
            B.Add<FastLogInMainMenu>("FastLogIn", null);
            // The language choice uses the UI Dropdown with a UI Text caption rather than a TMP
            // one. SetLanguageDropdown sits on the same object.
            var language = B.Add<UnityEngine.UI.Dropdown>("Language", c);
            language.captionText = B.Add<UnityEngine.UI.Text>("Label", language.transform);
            language.gameObject.AddComponent<SetLanguageDropdown>();
            // The exit button hangs on the canvas itself, outside every panel, so switching panels
            // does not hide it.
            B.Button("ExitButton", c, mm.ExitAppButtonClicked, "Exit");

            // Login
            var login = Page<LoginPanelController>(mm, Panel.Login);
            login.userCodeIF = B.Input("UserCode", login.transform);
            B.Button("LogInButton", login.transform, login.LogIn, "Log in");

            // ConnectionOptions
            var co = Page<ConnectionOptionsPanelController>(mm, Panel.ConnectionOptions);
            B.Button("StartHostingButton", co.transform, co.GotoStarHosting, "Host a lobby");
            B.Button("JoinLobbyByCodeButton", co.transform, co.GotoJoinLobbyByCode, "Join by code");
            B.Button("SearchLobbiesButton", co.transform, co.GotoSearchLobbies, "Search lobbies");
            B.Button("OfflineModeButton", co.transform, co.GotoOfflineMode, "Offline");
            // Play solo calls the canvas controller, not the ConnectionOptions controller like the
            // other buttons on this page.
            B.Button("PlaySoloButton", co.transform, mm.StartGameSolo, "Play solo");
            B.Button("LogOutButton", co.transform, co.LogOut, "Log out");

            // StartHosting
            var sh = Page<StartHostingPanelController>(mm, Panel.StartHosting);
            sh.hostLobbyNameIF = B.Input("LobbyName", sh.transform);
            // Private is made with no click handler of its own. The SIToggle on the same object
            // gets the [x] text as its isOnIcon, and each click calls its ChangeToogleIsOnValue.
            var priv = B.Button("Private", sh.transform, null, "Private");
            sh.isPrivateLobbyToggle = B.Add<SIToggle>(priv.gameObject, t => t.isOnIcon = B.Text("On", priv.transform, "[x]").gameObject);
            UnityEventTools.AddPersistentListener(priv.onClick, sh.isPrivateLobbyToggle.ChangeToogleIsOnValue);
            B.Button("HostButton", sh.transform, sh.StartServerAsHostBtn, "Host");

            // JoinLobbyByCode
            var jc = Page<JoinLobbyByCodePanelController>(mm, Panel.JoinLobbyByCode);
            jc.clientLobbyCodeIF = B.Input("LobbyCode", jc.transform);
            B.Button("JoinButton", jc.transform, jc.JoinServerAsClientBtn, "Join");

            // SearchLobbies with its lobby label prefab
            var sl = Page<SearchLobbiesPanelController>(mm, Panel.SearchLobbies);
            // The field returned by Filter is stored on the panel, and both of its search buttons
            // end up calling SearchForLobbies.
            sl.lobbySeachField = Filter(sl.transform, sl.SearchForLobbies);
            sl.lobbyLabelsParent = B.Go("Lobbies", sl.transform).transform;
            var ll = B.Add<LobbyLabelController>("LobbyLabel", B.Holder(sl.transform));
            ll.lobbyNametext = B.Text("Name", ll.transform);
            ll.lobbyStatusText = B.Text("Status", ll.transform);
            ll.joinButton = B.Button("JoinButton", ll.transform, ll.JoinThisLobby, "Join").gameObject;
            // Join and Reconnect both call JoinThisLobby. The label controller still keeps them as
            // two separate objects.
            ll.reconnectButton = B.Button("ReconnectButton", ll.transform, ll.JoinThisLobby, "Reconnect").gameObject;
            sl.lobbyLabelPrefab = ll.gameObject;

            // OfflineMode with the connection parameters and the exercise window
            var om = Page<OfflineModePanelController>(mm, Panel.OfflineMode);
            om.selectedOfflineExerciseText = B.Text("Exercise", om.transform);
            B.Button("ChooseExerciseButton", om.transform, om.OpenExerciseSelectionPanel, "Choose exercise");
            var pc = B.Add<PlayerConnectionParametersController>("Parameters", om.transform, p => p.offlineModePanel = true);
            // Each selector is a localised dropdown whose value changes go to the matching setter
            // for VR mode, role or interactor.
            pc.locClientVRModeSelector = LocDropdown("VRMode", pc.transform, pc.SetPlayerVRMode);
            pc.locClientRolSelector = LocDropdown("Role", pc.transform, pc.SetPlayerRol);
            pc.locClientInteractorSelector = LocDropdown("Interactor", pc.transform, pc.SetPlayerInteractor);
            B.Button("StartButton", om.transform, om.StartOfflineBtn, "Start");
            // The exercise window lives inside the offline panel, and the two are linked both
            // ways: ompc on the window and mmeswc on the panel.
            var w = B.Add<MainMenuExerciseSelectionlWindowController>("ExerciseWindow", om.transform, x => x.ompc = om);
            om.mmeswc = w;
            w.exerciseFilterField = Filter(w.transform, w.FilterExercises);
            w.lobbyExercisesParent = B.Go("Exercises", w.transform).transform;
            var el = B.Add<LobbyExerciseLabelController>("ExerciseLabel", B.Holder(w.transform));
            el.exerciseID = B.Text("Id", el.transform);
            el.exerciseDescription = B.Text("Description", el.transform);
            B.Button("SelectButton", el.transform, el.SelectExercise, "Select");
            w.lobbyExerciseLabelPrefab = el.gameObject;
            // Close deactivates the window's object directly instead of calling a controller
            // method.
            B.Button("CloseButton", w.transform, () => w.gameObject.SetActive(false), "Close");

            // Colours: the buttons in the palette's blues; Login a page whose panel and text take its indexes (as its editor sets them)
            foreach (var b in c.GetComponentsInChildren<Button>(true))
                B.Add<ColoredButtonUI>(b.gameObject, x => { x.colorIndexNormal = 1; x.colorIndexHighlighted = 6; x.colorIndexPressed = 7; });
            // The page's two indexes are read back on the next lines, so the background image and
            // the input text take the same values as the page.
            var page = B.Add<ColoredContentPage>(login.gameObject, x => { x.colorIndexGraphics = 0; x.colorIndexText = 4; });
            // The login panel gets an Image of its own here to serve as its graphic element.
            Element(B.Add<Image>(login.gameObject), ColoredContentElement.ElementType.graphic, page.colorIndexGraphics);
            Element(login.userCodeIF.textComponent, ColoredContentElement.ElementType.text, page.colorIndexText);

            // Fields: the user code takes the focus (through the scene's event system); the lobby name and code open blank
            B.Add<EventSystem>("EventSystem", null);
            login.userCodeIF.gameObject.AddComponent<SelectInputFieldOnEnable>();
            sh.hostLobbyNameIF.gameObject.AddComponent<ResetInputFieldContentOnEnable>();
            jc.clientLobbyCodeIF.gameObject.AddComponent<ResetInputFieldContentOnEnable>();
        }

        // A page element: its role, and its graphic painted with the palette colour at the index
        static void Element(Graphic g, ColoredContentElement.ElementType role, int colorIndex)
        {
            g.gameObject.AddComponent<ColoredGraphicUI>().colorIndex = colorIndex;
            g.gameObject.AddComponent<ColoredContentElement>().elementType = role;
        }

        // A panel (inactive until opened) under the canvas, mapped in the controller; all but Login get a back button to ConnectionOptions.
        static T Page<T>(MainMenuCanvasController mm, Panel name) where T : MainMenusPanel
        {
            // The object is named from the enum value, so Panel.StartHosting yields an object
            // named StartHosting. The controller gets mm as its mmcc.
            var p = B.Add<T>(B.Go(name.ToString(), mm.transform, false), x => x.mmcc = mm);
            // The list pairs each PanelName with its object. Calling Page twice with one name
            // would add a second entry.
            mm.panelsAndGameobjects.Add(new MainMenuCanvasController.PanelAndGameobject { panel = name, gameObject = p.gameObject });
            // Enum values compare by their underlying numbers, so only names declared after
            // ConnectionOptions in PanelName get a back button. ConnectionOptions itself gets
            // none.
            if (name > Panel.ConnectionOptions)
            {
                var back = B.Button("BackButton", p.transform, null, "Back");
                // The button is made with no handler. GoBack of a MainMenuBackButtonController on
                // the same object is then added as its persistent click listener, with
                // ConnectionOptions as the target.
                UnityEventTools.AddPersistentListener(back.onClick, B.Add<MainMenuBackButtonController>(back.gameObject, b => { b.mmcc = mm; b.targetPanel = Panel.ConnectionOptions; }).GoBack);
            }
            return p;
        }

        // A search area: the field shows the search button when it has text, the refresh button when blank; both search.
        static TMP_InputField Filter(Transform parent, UnityAction onSearch)
        {
            // Builds the same wiring as the lobby's exercise filter, but the caller's search
            // action is passed in, so lobby search and exercise filtering share this helper.
            var f = B.Add<GenericSearchFilterAreaController>("Filter", parent);
            f.inputField = B.Input("Field", f.transform);
            // Every edit ignores the text and asks the area to recheck its field.
            UnityEventTools.AddPersistentListener(f.inputField.onValueChanged, _ => f.CheckInputField());
            f.searchButton = B.Button("SearchButton", f.transform, f.Search, "Search").gameObject;
            f.refreshButton = B.Button("RefreshButton", f.transform, f.Search, "Refresh").gameObject;
            // UnityEventTools adds a persistent listener, which is serialized with the scene, so
            // the onSearch route is kept when the scene is saved.
            UnityEventTools.AddPersistentListener(f.onSearch, onSearch);
            return f.inputField;
        }

        /// <summary>
        /// The LocalizeDropdown component is returned, so callers keep it rather than the dropdown
        /// itself.
        /// </summary>
        static LocalizeDropdown LocDropdown(string name, Transform parent, UnityAction<int> onChange) =>
            B.Dropdown(name, parent, onChange).gameObject.AddComponent<LocalizeDropdown>();
    }
}
