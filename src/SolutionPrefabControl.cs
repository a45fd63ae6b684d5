/*
 * Fills one solution row with an interaction's localized description, role markers, and optionally
 * a score and an ok or ko marker. The interaction is looked up by index in the UT6 data, and its
 * role string decides which role labels show.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using I2.Loc;

public class SolutionPrefabControl : MonoBehaviour
{
    public Localize descriptionTxt;

    public GameObject rol1Txt;
    public GameObject rol2Txt;
    public GameObject rol3Txt;

    public TextMeshProUGUI puntuationTxt;

    public GameObject okGo;
    public GameObject koGo;


    UT6Data.Interaccion thisLabelInteraction;

    public void InitStepSolution(int index)
    {
        thisLabelInteraction = SAIM.S.UT6DataM.GetInteracciones()[index];

        // The description key is "int" followed by the index, so index 5 reads key "int5".
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(descriptionTxt,TORVAVOLocalizationManager.localizationTables.Interacciones,"int"+index);
        SetLabelRolText();
    }

    public void InitEjSolutionWithPuntuation(int index, float puntuation, bool correct)
    {
        thisLabelInteraction = SAIM.S.UT6DataM.GetInteracciones()[index];

        SAIM.S.TORVAVOLocalization.SetLocalizeKey(descriptionTxt,TORVAVOLocalizationManager.localizationTables.Interacciones, "int" + index);
        SetLabelRolText();

        // The score is shown with two decimals, so 3.456 shows "3.46".
        puntuationTxt.text = puntuation.ToString("F2");

        koGo.SetActive(!correct);
        okGo.SetActive(correct);

    }

    public void InitPuntuationEvaluador(string nombre, float puntuation)
    {
        // Shows a name and score with no interaction lookup and no role labels, and hides both
        // markers.
        descriptionTxt.GetComponent<TextMeshProUGUI>().text = nombre;
        puntuationTxt.text = puntuation.ToString("F2");
        koGo.SetActive(false);
        okGo.SetActive(false);
    }

    void SetLabelRolText()
    {
        // A role string such as "0_2" splits into "0" and "2", which turns on rol1Txt and rol3Txt.
        // Numbers other than 0, 1 and 2 turn nothing on, labels are only switched on here and
        // never off, and a part that is not an integer makes int.Parse throw.
        string[] splits = thisLabelInteraction.rol.Split("_");
        foreach (var item in splits)
        {
            if (int.Parse(item) == 0)
            {
                rol1Txt.SetActive(true);
            }

            else if (int.Parse(item) == 1)
            {
                rol2Txt.SetActive(true);
            }

            else if (int.Parse(item) == 2)
            {
                rol3Txt.SetActive(true);
            }
        }
    }
}
