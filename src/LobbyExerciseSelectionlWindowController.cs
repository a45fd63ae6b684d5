/*
 * Lists exercises as instantiated labels and reports the chosen one to the lobby canvas
 * controller. The list comes from the data manager's FilterExercise, called with the filter
 * field's text. It is rebuilt in full each time: old labels are destroyed, then one label is
 * created per dictionary value. Each label keeps a back-reference to this window so it can call
 * SelectExercise.
 */
using Unity.Services.Authentication;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using static UT6Data;

public class LobbyExerciseSelectionlWindowController : MonoBehaviour
{
    #region Serialize Fields

    public LobbyCanvasController lcc;
    public GameObject lobbyExerciseLabelPrefab;
    public Transform lobbyExercisesParent;

    public TMP_InputField exerciseFilterField;

    #endregion

    #region Public Fields

    #endregion

    #region Private Fields

    /// <summary>
    /// Every label created by InstantiateExerciseLabel, destroyed on each rebuild.
    /// </summary>
    List<GameObject> instantiatedExerciseLabels = new();

    #endregion

    #region Unity Callbacks

    #endregion

    #region Public Methods

    public void Init()
    {
        ClearInstantiadedExerciseLabelsList();

        FilterExercises();
    }

    public void InstantiateLobbyExercises(Dictionary<int, Ejercicio> ejerciciosList)
    {
        ClearInstantiadedExerciseLabelsList();

        // Only the values are used, so the int keys play no part; labels appear in the
        // dictionary's enumeration order.
        foreach (var ejerciciosKPValue in ejerciciosList.Values)
        {
            InstantiateExerciseLabel(ejerciciosKPValue);
        }
    }

    void ClearInstantiadedExerciseLabelsList()
    {
        foreach (GameObject exerciseLabel in instantiatedExerciseLabels)
        {
            Destroy(exerciseLabel);
        }

        instantiatedExerciseLabels.Clear();
    }

    void InstantiateExerciseLabel(Ejercicio ejercicio)
    {
        GameObject go = Instantiate(lobbyExerciseLabelPrefab, lobbyExercisesParent);

        LobbyExerciseLabelController exerciseLabel = go.GetComponent<LobbyExerciseLabelController>();
        exerciseLabel.parentLobbyController = this;

        exerciseLabel.SetExerciseLabelValues(ejercicio);

        instantiatedExerciseLabels.Add(go);
    }

    public void SelectExercise(Ejercicio ejercicio)
    { 
        lcc.SetThisLobbyExercise(ejercicio);
    }

    public void FilterExercises()
    {
        // Reads the filter field on every call, so the list matches the text present at that
        // moment.
        InstantiateLobbyExercises(SAIM.S.UT6DataM.FilterExercise(exerciseFilterField.text));
    }

    #endregion

    #region Private methods
    #endregion

    #region Timer Coroutine
    #endregion

}
