/*
 * Shows one exercise in a selection list and forwards a click to the parent window that owns the
 * row: the lobby window if set, otherwise the main menu window.
 */
using Unity.Services.Lobbies.Models;
using UnityEngine;
using TMPro;
using I2.Loc;

using static UT6Data;

public class LobbyExerciseLabelController : MonoBehaviour
{
    public LobbyExerciseSelectionlWindowController parentLobbyController;
    public MainMenuExerciseSelectionlWindowController parentMainMenuController;
    public UT6Data.Ejercicio thisLabelExercise;

    public TextMeshProUGUI exerciseID;
    public TextMeshProUGUI exerciseDescription;

    public void SetExerciseLabelValues(UT6Data.Ejercicio lobbyExercise)
    {
        thisLabelExercise = lobbyExercise;
        SetLabelUIData();
    }
    void SetLabelUIData()
    {
        // The shown number is one-based while the localization key keeps the raw id, e.g. id 0
        // shows "1" and uses key "0".
        exerciseID.text = (thisLabelExercise.id + 1).ToString();
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(exerciseDescription.GetComponent<Localize>(), TORVAVOLocalizationManager.localizationTables.Ejercicios, thisLabelExercise.id.ToString());
    }
    public void SelectExercise()
    {
        if (parentLobbyController != null) 
        { 
            parentLobbyController.SelectExercise(thisLabelExercise);
        }
        else
        {
            parentMainMenuController.SelectExercise(thisLabelExercise);
        }
    }
}
