/*
 * Lets the user pick an exercise and start offline mode. The chosen exercise ID is stored in the
 * player manager. This panel shows that ID counted from one and refreshes the text after each pick
 * from the exercise window, which it hides both on Init and after a pick. Starting requires every
 * active input field to be filled.
 */
using Unity.Services.Authentication;
using UnityEngine;
using TMPro;

public class OfflineModePanelController : MainMenusPanel
{
    public MainMenuExerciseSelectionlWindowController mmeswc;
    public TextMeshProUGUI selectedOfflineExerciseText;



    public override void Init()
    {
        mmeswc.gameObject.SetActive(false);
        SetSelectedExerciseValue();
    }

    void SetSelectedExerciseValue()
    {
        // Example: a stored exercise 0 shows as "1".
        selectedOfflineExerciseText.text = (SAIM.S.TORVAVOPlayer.GetOfflineExercise() + 1).ToString();
    }

    public void StartOfflineBtn()
    {
        foreach (TMP_InputField inputField in GetComponentsInChildren<TMP_InputField>())
        {
            if (string.IsNullOrWhiteSpace(inputField.text))
            {
                Debug.Log("Algun campo de la seccion esta vacio");
                SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, "FillAllFields");
                return;
            }
        }

        mmcc.StartOffline(SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName);
    }

    public void OpenExerciseSelectionPanel()
    {
        mmeswc.gameObject.SetActive(true);
        mmeswc.Init();
    }

    public void SelectOfflineExercise(int taskID)
    {
        SAIM.S.TORVAVOPlayer.SetOfflineExercise(taskID);
        mmeswc.gameObject.SetActive(false);

        print(SAIM.S.TORVAVOPlayer.GetOfflineExercise().ToString());

        SetSelectedExerciseValue();
    }
}
