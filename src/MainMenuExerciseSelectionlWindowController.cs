/*
 * Lists the exercises that match the filter text as labels under a parent transform and passes the
 * chosen exercise's id to the offline mode panel. Init and FilterExercises both lead to
 * InstantiateLobbyExercises, which destroys the labels it created before and builds one label per
 * dictionary value. The list of created labels is the state these methods share.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using static UT6Data;

/// <summary>
/// Main menu window that lists exercises for offline mode and reports the chosen exercise's id.
/// </summary>
public class MainMenuExerciseSelectionlWindowController : MonoBehaviour
{
    #region Serialize Fields

    public OfflineModePanelController ompc;
    public GameObject lobbyExerciseLabelPrefab;
    public Transform lobbyExercisesParent;

    public TMP_InputField exerciseFilterField;

    #endregion

    #region Public Fields

    #endregion

    #region Private Fields

    /// <summary>
    /// Only labels created here are tracked, so clearing never destroys other children of the
    /// parent.
    /// </summary>
    List<GameObject> instantiatedExerciseLabels = new();

    #endregion

    #region Unity Callbacks

    #endregion

    #region Public Methods

    public void Init()
    {
        // Removes stale labels before building the filtered list.
        ClearInstantiadedExerciseLabelsList();

        FilterExercises();
    }

    /// <summary>
    /// Clearing first means each filter change replaces the list; an empty dictionary leaves it
    /// empty.
    /// </summary>
    public void InstantiateLobbyExercises(Dictionary<int, Ejercicio> excercisesList)
    {
        ClearInstantiadedExerciseLabelsList();

        foreach (var exercise in excercisesList.Values)
        {
            InstantiateExerciseLabel(exercise);
        }
    }

    void ClearInstantiadedExerciseLabelsList()
    {
        foreach (GameObject exerciseLabel in instantiatedExerciseLabels)
        {
            Destroy(exerciseLabel);
        }

        // Emptying the list after destroying keeps destroyed objects out of the next clear.
        instantiatedExerciseLabels.Clear();
    }

    void InstantiateExerciseLabel(Ejercicio exercise)
    {
        GameObject go = Instantiate(lobbyExerciseLabelPrefab, lobbyExercisesParent);

        LobbyExerciseLabelController exerciseLabel = go.GetComponent<LobbyExerciseLabelController>();
        // The lobby window sets parentLobbyController on this same label type instead.
        exerciseLabel.parentMainMenuController = this;

        exerciseLabel.SetExerciseLabelValues(exercise);

        instantiatedExerciseLabels.Add(go);
    }

    public void SelectExercise(Ejercicio exercise)
    {
        // Only the exercise id is passed on to the offline panel.
        ompc.SelectOfflineExercise(exercise.id);
    }

    public void FilterExercises()
    {
        InstantiateLobbyExercises(SAIM.S.UT6DataM.FilterExercise(exerciseFilterField.text));
    }

    #endregion

    #region Private methods
    #endregion

    #region Timer Coroutine
    #endregion

}
