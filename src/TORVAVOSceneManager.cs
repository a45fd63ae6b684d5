/*
 * Loads the app's scenes by AppScene, mapping each value to a build index from the serialized
 * list. Each load runs as a coroutine that holds back activation until loading reaches 90%, then
 * lets the scene switch. It then initializes the new scene's SceneGeneralController, optionally on
 * a given panel, resets the cursor and records the scene. The main menu loads at Start.
 */
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TORVAVOSceneManager : MonoBehaviour
{

    Dictionary<AppScene, int> appScenesAndIndexsDict = new Dictionary<AppScene, int>();

    public List<AppSceneAndIndex> appScenesAndIndexs;

    private AppScene currentScene;

    private AsyncOperation asyncLoad;


    private void Awake()
    {
        // Dictionary.Add throws on a scene listed twice, and a scene missing from the list makes
        // the later lookup throw KeyNotFoundException.
        foreach (AppSceneAndIndex sceneAndIndex in appScenesAndIndexs) appScenesAndIndexsDict.Add(sceneAndIndex.scene, sceneAndIndex.index);


    }
    void Start()
    {
        LoadScene(AppScene.MainMenu);

    }

    public void LoadScene(AppScene sceneToLoad)
    {
        // A call made while a load is in progress does nothing; AsyncLoadScene clears the field
        // when it finishes.
        if (asyncLoad != null) return;

        HVRInputManager hvr = FindAnyObjectByType<HVRInputManager>();
        // Moving the HVR input manager into the active scene ties it to that scene, so the
        // Single-mode load unloads it with the rest.
        if (hvr) SceneManager.MoveGameObjectToScene(hvr.gameObject, SceneManager.GetActiveScene());

        StartCoroutine(AsyncLoadScene(sceneToLoad));
    }
    public void LoadSceneAndCanvasPanel(AppScene sceneToLoad, int targetPanelEnumIndex)
    {
        if (asyncLoad != null) return;

        HVRInputManager hvr = FindAnyObjectByType<HVRInputManager>();
        if (hvr) SceneManager.MoveGameObjectToScene(hvr.gameObject, SceneManager.GetActiveScene());

        StartCoroutine(AsyncLoadSceneAndPanel(sceneToLoad, targetPanelEnumIndex));
    }
    IEnumerator AsyncLoadScene(AppScene sceneToLoad)
    {
        asyncLoad = SceneManager.LoadSceneAsync(appScenesAndIndexsDict[sceneToLoad], LoadSceneMode.Single);
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {

            // While activation is held back, Unity stops progress at 0.9 and isDone stays false,
            // so activation is allowed at that mark and the loop ends after the switch.
            if (asyncLoad.progress >= 0.9f)
            {

                asyncLoad.allowSceneActivation = true;
            }

            yield return null;
        }
        // This runs after activation, so the lookup finds the newly loaded scene's controller; a
        // scene without one is skipped.
        SceneGeneralController sceneController = FindAnyObjectByType<SceneGeneralController>();
        if (sceneController != null)
        {
            sceneController.Init();
        }
        ResetCursor();
        // Al cargar una escena, se setea el current scene
        currentScene = sceneToLoad;
        asyncLoad = null;
    }
    IEnumerator AsyncLoadSceneAndPanel(AppScene sceneToLoad, int targetPanelEnumIndex)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(appScenesAndIndexsDict[sceneToLoad], LoadSceneMode.Single);
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {

            if (asyncLoad.progress >= 0.9f)
            {
                asyncLoad.allowSceneActivation = true;
            }

            yield return null;
        }
        SceneGeneralController sceneController = FindFirstObjectByType<SceneGeneralController>();
        if (sceneController != null)
        {
            sceneController.InitInCertainPanel(targetPanelEnumIndex);
        }
        ResetCursor();
        // Al cargar una escena, se setea el current scene
        currentScene = sceneToLoad;
    }

    /// <summary>
    /// Starts the HVR screen fade toward opaque and waits until the fader's CanvasGroup alpha
    /// reaches 1.
    /// </summary>
    IEnumerator FadeOutHVR(HVRManager hvr)
    {
        //fade out before loading scene
        hvr.ScreenFade(1, 1);
        CanvasGroup cg = hvr.ScreenFader.GetComponentInChildren<CanvasGroup>();

        // wait a frame so ScreenFade can override ScreenFader
        yield return null;


        yield return new WaitUntil(() => cg.alpha == 1f);
    }
    /// <summary>
    /// Forces the fader fully opaque first so the fade-in starts from there, then fades to clear
    /// and waits for alpha 0. It stops early if there is no CanvasGroup or no fader.
    /// </summary>
    IEnumerator FadeInHVR(HVRManager hvr)
    {


        //fade back in after scene is loaded
        CanvasGroup cg = hvr.ScreenFader.GetComponentInChildren<CanvasGroup>();

        // wait a frame so ScreenFade can override ScreenFader
        yield return null;

        // normally shouldnt override screen fade so breaking
        if (!cg) yield break;

        // make sure we're fully faded out
        cg.alpha = 1;

        if (!hvr.ScreenFader) yield break;

        hvr.ScreenFade(0, 0.5f);

        yield return new WaitUntil(() => cg.alpha == 0f);
    }

    private void ResetCursor()
    {
        // Runs before currentScene is updated, so the check sees the scene being left; leaving
        // Game restores the default cursor.
        if (currentScene == AppScene.Game)
        {

            //every time we LoadScene the cursor gets resetted to default
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
    public enum AppScene
    {
        MainMenu, Lobby, Game
    }

    /// <summary>
    /// Main menu panels that other scenes open (MainMenuCanvasController.PanelName indexes).
    /// </summary>
    public static class MainMenuCanvasPanels
    {
        /// <summary>
        /// Holds the int index of the ConnectionOptions panel, for use as LoadSceneAndCanvasPanel's
        /// targetPanelEnumIndex.
        /// </summary>
        public const int MainMenu = (int)MainMenuCanvasController.PanelName.ConnectionOptions;
    }

    [System.Serializable]
    public struct AppSceneAndIndex
    {
        public AppScene scene;
        public int index;
    }


}
