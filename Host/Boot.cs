/*
 * Builds the program's start from option flags. Start resets the engine and applies the editor,
 * platform and headset flags. It stores the two login switches in static fields and registers a
 * builder for each of the four build indices, then loads index 0. Loading index 0 runs BuildBoot,
 * which reads those fields, so they only reach SAIM when set by Start first. BuildBoot puts SAIM
 * and every manager on one object and stores each in a SAIM field. It then fills in their
 * inspector data: the scene-index table, role colours, two tables read from disk, and pop-up panel
 * templates kept under an inactive holder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using static TORVAVOSceneManager;

namespace Host
{
    /// <summary>
    /// The engine's part of starting the program: registers a builder per build index and loads the
    /// boot scene, whose one object holds SAIM and every manager it lists.
    /// </summary>
    public static class Boot
    {
        /// <summary>
        /// Build indices. MainMenuScene, LobbySceneIndex and GameSceneIndex are used twice: for
        /// registration in Start and in the scene manager's table in BuildBoot. A change here moves
        /// both.
        /// </summary>
        public const int BootScene = 0, MainMenuScene = 1, LobbySceneIndex = 2, GameSceneIndex = 3;
        /// <summary>
        /// The scene builders take no arguments, so Start's options reach BuildBoot only through
        /// these statics, set before LoadScene.
        /// </summary>
        static bool fastLogIn, baypassLoginInEditor;

        /// <summary>
        /// Clears the engine, registers the scenes and loads the boot scene. Options: --editor (Application.isEditor),
        /// --vr (a headset attached), --android (a mobile device), and SAIM's inspector switches --no-fastLogIn and
        /// --baypassLoginInEditor.
        /// </summary>
        public static void Start(params string[] options)
        {
            // Exact, case-sensitive match of a whole option: "--VR" or "--vr=1" count as absent.
            bool Has(string option) => Array.IndexOf(options, option) >= 0;
            // Reset comes before any flag is applied or scene registered, so everything below
            // applies to the fresh engine.
            Engine.Reset();
            Application.SetEditor(Has("--editor"));
            Application.SetPlatform(Has("--android") ? RuntimePlatform.Android : null);
            UnityEngine.XR.Management.XRManagerSettings.HeadsetAttached = Has("--vr");
            // The two switches have opposite defaults: fastLogIn is on unless --no-fastLogIn is
            // given, while baypassLoginInEditor is off unless named.
            fastLogIn = !Has("--no-fastLogIn");
            baypassLoginInEditor = Has("--baypassLoginInEditor");
            SceneManager.RegisterScene(BootScene, "Boot", BuildBoot);
            SceneManager.RegisterScene(MainMenuScene, "MainMenu", MainMenuBuilder.Build);
            SceneManager.RegisterScene(LobbySceneIndex, "Lobby", LobbyBuilder.Build);
            SceneManager.RegisterScene(GameSceneIndex, "Game", GameBuilder.Build);
            // Only index 0 is built now; the other three builders run when their index is loaded
            // later.
            SceneManager.LoadScene(BootScene);
        }

        /// <summary>
        /// The file path is the base directory joined with ConstV.tableFolderPath + name by plain
        /// concatenation, so the folder string supplies its own separator. The asset takes the file
        /// name as its name, and a missing file throws from ReadAllText during the boot build.
        /// </summary>
        static TextAsset Table(string name) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, ConstV.tableFolderPath + name))) { name = name };

        static void BuildBoot()
        {
            // Every manager below is added to this single object and also stored in its SAIM
            // field.
            var go = B.Go("SAIM");
            var saim = go.AddComponent<SAIM>();
            saim.fastLogIn = fastLogIn;
            saim.baypassLoginInEditor = baypassLoginInEditor;
            saim.TORVAVOLobby = go.AddComponent<SAILobbyManager>();
            saim.TORVAVORelay = go.AddComponent<TORVAVORelayManager>();
            saim.SAIXR = go.AddComponent<SAIXRManager>();
            // Maps each AppScene to the index registered in Start; the boot scene itself has no
            // entry.
            saim.TORVAVOScene = B.Add<TORVAVOSceneManager>(go, s => s.appScenesAndIndexs = new List<AppSceneAndIndex>
            {
                new AppSceneAndIndex { scene = AppScene.MainMenu, index = MainMenuScene },
                new AppSceneAndIndex { scene = AppScene.Lobby, index = LobbySceneIndex },
                new AppSceneAndIndex { scene = AppScene.Game, index = GameSceneIndex },
            });
            saim.TORVAVOAuth = go.AddComponent<SAIAuthManager>();
            saim.TORVAVOPlayer = go.AddComponent<TORVAVOPlayerManager>();
            saim.TORVAVOLocalization = go.AddComponent<TORVAVOLocalizationManager>();
            // The connector is added to the same object inside the setter, so the backend manager
            // has it as soon as B.Add returns.
            saim.TORVAVOBackend = B.Add<SAIBackendManager>(go, b => b.connector = go.AddComponent<BackendConnector>());
            saim.TORVAVOColors = B.Add<SAIColorManager>(go, c => c.rolColors = new[]
            {
                new SAIColorManager.RolColor { rol = TORVAVOPlayerManager.PlayerRol.Assistant, color = Color.yellow },
                new SAIColorManager.RolColor { rol = TORVAVOPlayerManager.PlayerRol.Nurse, color = Color.blue },
                new SAIColorManager.RolColor { rol = TORVAVOPlayerManager.PlayerRol.Medic, color = Color.green },
                new SAIColorManager.RolColor { rol = TORVAVOPlayerManager.PlayerRol.Spectator, color = Color.gray },
            });
            saim.TORVAVOChat = go.AddComponent<SAIChatManager>();
            // Both tables are read from disk synchronously, while the boot scene is being built.
            saim.UT6DataM = B.Add<UT6DataManager>(go, d =>
            {
                d.tablaEjercicios = Table(ConstV.tableEjercicios);
                d.tablaInteracciones = Table(ConstV.tableInteracciones);
            });

            // The pop-up templates sit under an inactive "Prefabs" child of the SAIM object.
            Transform prefabs = B.Holder(go.transform);
            saim.TORVAVOPopUp = B.Add<TORVAVOPopUpManager>(go, p =>
            {
                p.errorPanelPrefab = PopUp<ErrorPanelController>("ErrorPanel", prefabs, (c, t) => B.Button("CloseButton", t, c.CloseErrorPanel, "OK"));
                // No buttons callback, so the processing panel gets only its Message text and no
                // close button.
                p.processingPanelPrefab = PopUp<ProcessingPanelController>("ProcessingPanel", prefabs, null);
                p.confirmationPanelPrefab = PopUp<ConfirmationPanelController>("ConfirmationPanel", prefabs, (c, t) =>
                {
                    // Confirm and Cancel both go to the one controller; the confirmation panel is
                    // the only pop-up built with two buttons.
                    c.gameObject.AddComponent<CanvasGroup>();
                    B.Button("ConfirmButton", t, c.Confirm, "OK");
                    B.Button("CancelButton", t, c.CancelConfirmation, "X");
                    // It fades and grows in
                    c.gameObject.AddComponent<RectTransform>();
                    c.gameObject.AddComponent<AnimateOnEnable>();
                });
                p.feedBackPanelPrefab = PopUp<FeedBackPanelController>("FeedBackPanel", prefabs, (c, t) => B.Button("CloseButton", t, c.CloseFeedBackPanel, "OK"));
            });
        }

        /// <summary>
        /// The Message text is made before the buttons, so callbacks see it in place. A null
        /// callback adds no buttons, and the GameObject is returned because the pop-up manager's
        /// fields hold objects rather than controllers.
        /// </summary>
        static GameObject PopUp<T>(string name, Transform holder, Action<T, Transform> buttons) where T : PopUpPanel
        {
            var panel = B.Add<T>(name, holder);
            panel.messageText = B.Text("Message", panel.transform);
            buttons?.Invoke(panel, panel.transform);
            return panel.gameObject;
        }
    }
}
