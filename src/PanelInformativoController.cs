/*
 * Runs the in-game information panel for one exercise. It shows the exercise number, localized
 * statement and voice-chat mute icon, and it follows the networked step value on UT6GC. Every step
 * change hides the step and score widgets, then shows either the controls for that step or, after
 * the last step, the end-of-exercise view. All solution rows come from one prefab placed under
 * solutionListContent and are tracked in instantiatedSolutions, so each rebuild destroys the
 * previous rows. Three lists are built: the current step's interactions, the local player's scored
 * interactions with a total, and an evaluator view of every user's scores.
 */
using System.Collections.Generic;
using static BackEndDataStructures.Parser;
using TMPro;
using Unity.Collections;
using UnityEngine;

public class PanelInformativoController : MonoBehaviour
{
    /// <summary>
    /// Supplies the networked currentStep, the current exercise and the scoring and RPC calls used
    /// below.
    /// </summary>
    public UT6GameController UT6GC;

    public GameObject voiceChatMutedIcon;

    //INFO EJERCICIO
    private UT6Data.Ejercicio currentEjInfo;
    public TextMeshProUGUI ejNumberText;
    public TextMeshProUGUI enunciateText;

    //INFO PASO
    public TextMeshProUGUI stepNumberText;

    //SHOW SOLUTIONS
    public GameObject showSolutionsButton;
    public GameObject resolveStepButton;

    //SOLUTIONS
    public GameObject solutionsListPanel;
    public GameObject solutionLabelPrefab;
    public Transform solutionListContent;

    public GameObject endEjButton;
    public GameObject backToLobbyButton;

    //EVALUADOR
    public GameObject solutionsText;
    public GameObject puntuationsText;
    public TextMeshProUGUI totalPuntuationNumber;

    //SCROLL PUNTUACIONES
    public UnityEngine.UI.ScrollRect scrollPanel;

    //NOTAS VARIABLES
    private List<SolutionPrefabControl> instantiatedSolutions = new List<SolutionPrefabControl>();
    /// <summary>
    /// Scratch fields reused for each row NotasEvaluador creates.
    /// </summary>
    private GameObject puntuationLabel;
    private SolutionPrefabControl spc;

    public void InitialSetup(UT6Data.Ejercicio ej)
    {
        //Boton de volver al lobby
        SetBackToLobbyButton();

        // Stored before the texts are set, because the number and the localization key both come
        // from its id.
        currentEjInfo = ej;

        // The id is zero-based, so exercise id 0 is shown as "1".
        ejNumberText.text = (currentEjInfo.id+1).ToString();

        // The statement text comes from the Ejercicios table under the exercise id as key.
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(enunciateText.GetComponent<I2.Loc.Localize>(),
                                              TORVAVOLocalizationManager.localizationTables.Ejercicios,
                                              currentEjInfo.id.ToString());
        // EJERCICIO ---

        showSolutionsButton.SetActive(true);

        voiceChatMutedIcon.SetActive(!SAIM.S.TORVAVOChat.voiceChatEnabled);

        // The current step is applied directly, because OnValueChanged fires only on later
        // changes.
        StepChanged(UT6GC.currentStep.Value);

        UT6GC.currentStep.OnValueChanged += StepChangeEvent;
    }

    /// <summary>
    /// The back-to-lobby button stays visible only for an online host; offline players and online
    /// non-hosts have it hidden.
    /// </summary>
    private void SetBackToLobbyButton()
    {
        backToLobbyButton.SetActive(true);

        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection == TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            backToLobbyButton.SetActive(false);
        }
        else if (!SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            backToLobbyButton.SetActive(false);
        }
    }

    /// <summary>
    /// Matches the NetworkVariable change callback signature, where only the new value is used.
    /// </summary>
    void StepChangeEvent(int previousValue, int newValue)
    {
        StepChanged(newValue);
    }

    public void StepChanged(int indicePaso)
    {
        solutionsListPanel.SetActive(false);
        showSolutionsButton.SetActive(false);
        resolveStepButton.SetActive(false);
        solutionsText.SetActive(false);
        puntuationsText.SetActive(false);
        totalPuntuationNumber.gameObject.SetActive(false);

        // The index is compared with the exercise's step count. With 3 steps, index 2 shows step
        // "3", and index 3 ends the exercise.
        if (indicePaso < SAIM.S.UT6DataM.GetEjercicios()[UT6GC.currentEJ.id].pasos.Count)
            NewStep(indicePaso);
        else
            ExerciseEnded();
    }

    #region Buttons Logic

    public void GoBackToLobbyButtonClicked()
    {
        // A processing popup stays open while the lobby's game-started key is reset; success loads
        // the Lobby scene, and failure closes it and shows an error popup.
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing,"GoingBackToLobby",null);

        SAIM.S.TORVAVOLobby.ResetLobyGameStartedKey(OnResetLobbyGameStartSuccess, OnResetLobbyGameStartError);
    }

    private void OnResetLobbyGameStartSuccess()
    {
        print("Lobby reset success");

        SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Lobby);
    }

    private void OnResetLobbyGameStartError(string errorMessage)
    {
        Debug.Log(errorMessage);
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.LobbyConnectionFailed);
    }


    public void GoBackToMainMenuButtonClicked()
    {
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing,"ExitingGame",null);

        // Offline players go straight to the main menu; online players only leave or close the
        // lobby here.
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection == TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            SAIM.S.TORVAVOScene.LoadSceneAndCanvasPanel(TORVAVOSceneManager.AppScene.MainMenu, TORVAVOSceneManager.MainMenuCanvasPanels.MainMenu);
        }
        else
        {
            LeaveLobby();
        }
    }

    public void LeaveLobby()
    {
        // The host closes the lobby, while other players leave it.
        if (SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            SAIM.S.TORVAVOLobby.CloseLobby();
        }
        else
        {
            SAIM.S.TORVAVOLobby.LeaveLobby();
        }
    }

    public void SwitchVoiceChat()
    {
        SAIM.S.TORVAVOChat.SwitchVoiceChat();

        // The muted icon is shown whenever voice chat is disabled.
        voiceChatMutedIcon.SetActive(!SAIM.S.TORVAVOChat.voiceChatEnabled);
    }

    #endregion

    public void NewStep(int stepIndex)
    {
        stepNumberText.text = (stepIndex + 1).ToString();

        showSolutionsButton.SetActive(true);
        resolveStepButton.SetActive(true);
        solutionsText.SetActive(true);
    }

    public void ExerciseEnded()
    {
        puntuationsText.SetActive(true);
        totalPuntuationNumber.gameObject.SetActive(true);

        endEjButton.SetActive(true);
    }

    public void FinalizeExerciseButtonClicked()
    {
        // Hides the end button, then builds the scored list and shows the total.
        endEjButton.SetActive(false);

        ShowEjSolutionsWithPuntuations();
    }


    public void ResoStepButtonClicked()
    {
        UT6GC.ResolveCurrentStep();
    }

    public void ShowStepSolutions()
    {
        // Sends the request through a server RPC; ShowStepSolutionsFromServer is the handler that
        // shows the list.
        UT6GC.ShowStepSolutionsServerRpc();
    }

    public void ShowStepSolutionsFromServer()
    {
        showSolutionsButton.SetActive(false);
        solutionsListPanel.SetActive(true);

        InstantiateStepSolutions();
    }

    public void ShowEjSolutionsWithPuntuations()
    {
        solutionsListPanel.SetActive(true);

        // The total is shown with two decimals; for example, a sum of 1.5 appears as "1.50".
        totalPuntuationNumber.text = InstantiateSolutionsWithPuntuations().ToString("F2");
    }

    private float InstantiateSolutionsWithPuntuations()
    {
        float totalGradeSum = 0;

        ClearInstantiatedSolutionsList();

        //sink detection depending on player rol  
        Dictionary<int, float> points = UT6GC.GetRolCurrentPoints(SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol);

        // Interactions 1 and 23 score zero unless the local player did them; NotasEvaluador also
        // lists these two ids first and last as the hand-wash rows.
        if (!((MultiUserDirectInteraction)Interaction.interactions[1]).isDoneOnLocalPlayer()){ points[1] = 0.0f; }
        if (!((MultiUserDirectInteraction)Interaction.interactions[23]).isDoneOnLocalPlayer()){ points[23] = 0.0f; }

        foreach (int interactionID in points.Keys)
        {
            GameObject instantiatedSolution = Instantiate(solutionLabelPrefab,solutionListContent);

            float solutionGrade = points[interactionID];
            // Any grade above zero counts as correct, so a zero grade is shown as incorrect.
            bool solutionCorrect = solutionGrade > 0;
            
            SolutionPrefabControl spc = instantiatedSolution.GetComponent<SolutionPrefabControl>();
            spc.InitEjSolutionWithPuntuation(interactionID, solutionGrade, solutionCorrect);

            instantiatedSolutions.Add(spc);

            // The total is the plain sum of the grades shown, including the zeroed ones.
            totalGradeSum += points[interactionID];

        }

        // Only online sessions send the per-interaction items and the total through UT6GC.
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection != TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            List<ExerciseItem> itemList = new List<ExerciseItem>();
            foreach (int interactionID in points.Keys)
            {
                var exerciseItem = new ExerciseItem();
                exerciseItem.itemId = interactionID;
                exerciseItem.grade = points[interactionID];
                exerciseItem.correct = (points[interactionID]) > 0 ? true : false;
                itemList.Add(exerciseItem);
            }
            UT6GC.SendUserPuntuation(totalGradeSum, itemList);
        }

        return totalGradeSum;
    }

    private void InstantiateStepSolutions()
    {
        int indicePaso = UT6GC.currentStep.Value;

        ClearInstantiatedSolutionsList();

        // Lists every interaction id of the current step of the current exercise, without grades.
        foreach (int interactionID in UT6GC.currentEJ.pasos[indicePaso].idsInteracciones)
        {
            GameObject instantiatedSolution = Instantiate(solutionLabelPrefab,solutionListContent);

            SolutionPrefabControl solutionComponent = instantiatedSolution.GetComponent<SolutionPrefabControl>();

            solutionComponent.InitStepSolution(interactionID);

            instantiatedSolutions.Add(solutionComponent);
        }
    }

    /// <summary>
    /// Destroys the row objects and starts a new list, so rows from the previous view never remain.
    /// </summary>
    private void ClearInstantiatedSolutionsList()
    {
        foreach (SolutionPrefabControl solution in instantiatedSolutions)
        {
            Destroy(solution.gameObject);
        }

        instantiatedSolutions = new List<SolutionPrefabControl>();
    }


    /// <summary>
    /// Adds the offset to the normalized scroll position and clamps it to the range 0 to 1, where 1
    /// is the top; for example, 0.9 plus 0.2 gives 1.
    /// </summary>
    public void SolutionsScroll(float offset)
    {
        scrollPanel.verticalNormalizedPosition = scrollPanel.verticalNormalizedPosition + offset;
        if (scrollPanel.verticalNormalizedPosition > 1f)
        {
            scrollPanel.verticalNormalizedPosition = 1f;
        }
        else if (scrollPanel.verticalNormalizedPosition < 0f)
        {
            scrollPanel.verticalNormalizedPosition = 0f;
        }
    }

    /// <summary>
    /// Each entry is a JSON SenderUserExercisePuntuation. For each user the rows are a header with
    /// user id, role and final grade, then interaction 1 from handWashInit, then each item, then
    /// interaction 23 from handWashEnd.
    /// </summary>
    public void NotasEvaluador(FixedString4096Bytes[] UserExercisePuntuations)
    {
        solutionsListPanel.SetActive(true);
        // The local total is hidden, since this view shows each user's final grade in their header
        // row.
        totalPuntuationNumber.gameObject.SetActive(false);

        ClearInstantiatedSolutionsList();

        foreach (FixedString4096Bytes exercisePuntuation in UserExercisePuntuations)
        {
            SenderUserExercisePuntuation exercisePuntuationUser = JsonUtility.FromJson<SenderUserExercisePuntuation>(exercisePuntuation.ToString());

            puntuationLabel = Instantiate(solutionLabelPrefab,solutionListContent);
            spc = puntuationLabel.GetComponent<SolutionPrefabControl>();

            spc.InitPuntuationEvaluador("ID usuario -> " + exercisePuntuationUser.userId + " :: " + exercisePuntuationUser.role, exercisePuntuationUser.finalGrade);
           
            instantiatedSolutions.Add(spc);

            puntuationLabel = Instantiate(solutionLabelPrefab, solutionListContent);
            spc = puntuationLabel.GetComponent<SolutionPrefabControl>();
            if (exercisePuntuationUser.handWashInit.correct)
            {
                spc.InitEjSolutionWithPuntuation(1, exercisePuntuationUser.handWashInit.grade, true);
            }
            else
            {
                spc.InitEjSolutionWithPuntuation(1, 0, false);
            }
            instantiatedSolutions.Add(spc);

            foreach (ExerciseItem item in exercisePuntuationUser.items)
            {
                // An incorrect item is shown with grade 0 whatever grade it carries.
                float grade = 0f;
                if (item.correct) 
                {
                    grade = item.grade;
                }
                else
                {
                    grade = 0;
                }

                puntuationLabel = Instantiate(solutionLabelPrefab, solutionListContent);
                SolutionPrefabControl solutionComponent = puntuationLabel.GetComponent<SolutionPrefabControl>();
                solutionComponent.InitEjSolutionWithPuntuation(item.itemId, grade, item.correct);
                instantiatedSolutions.Add(solutionComponent);
            }

            puntuationLabel = Instantiate(solutionLabelPrefab, solutionListContent);
            spc = puntuationLabel.GetComponent<SolutionPrefabControl>();
            if (exercisePuntuationUser.handWashEnd.correct)
            {
                spc.InitEjSolutionWithPuntuation(23, exercisePuntuationUser.handWashEnd.grade, true);
            }
            else
            {
                spc.InitEjSolutionWithPuntuation(23, 0, false);
            }
            instantiatedSolutions.Add(spc);
        }
    }
}
