/*
 * Configures the patient for an exercise. It enables the one patient model that matches the
 * exercise's genero and re-parents every CharacterBasedParent socket for that type. It sets the
 * position index on each character animator and the optional stretcher animator, starting supine,
 * and it shows or hides torso garments for the initial clothing. The int overloads cast their
 * argument to the enum and call the enum versions.
 */
using UnityEngine;

public class PatientController : MonoBehaviour
{
    public GameObject MalePatient;
    public GameObject FemalePatient;
    public GameObject BoyPatient;
    public GameObject GirlPatient;
    public GameObject LittleBoyPatient;
    public GameObject LittleGirlPatient;

    UT6Data.Posicion currentPosition;

    public string animatorPositionIndexName = "PositionIndex";
    public Animator[] characterAnimators;
    public Animator camillaAnimator;

    [System.Serializable]
    public struct PrendaTorsoActiveself
    {
        public bool activeSelf;
        public GameObject prenda;
    }
    /// <summary>
    /// Each garment is shown when its activeSelf flag equals the fully-dressed state: with
    /// Completo, flagged garments are shown and unflagged ones hidden, and the reverse for any
    /// other clothing.
    /// </summary>
    public PrendaTorsoActiveself[] prendasTorso;

    public void SetUpPatient(UT6Data.Ejercicio ejercicio)
    {
        ChangePatientType(ejercicio.genero);
        ChangePosition(UT6Data.Posicion.Supino);
        ChangePatientClothing(ejercicio.vestiduraInicial);
    }

    public void ChangePosition(UT6Data.Posicion p)
    {
        foreach (Animator an in characterAnimators)
        {
            // The enum's integer value drives the animator parameter whose name is given by
            // animatorPositionIndexName.
            an.SetInteger(animatorPositionIndexName,(int)p);
        }

        // The stretcher animator is optional and is skipped when unassigned.
        if (camillaAnimator)
        {
            camillaAnimator.SetInteger(animatorPositionIndexName, (int)p);
        }

        currentPosition = p;
    }

    public void ChangePosition(int p)
    {
        ChangePosition((UT6Data.Posicion)p);
    }

    public void ChangePatientType(UT6Data.Genero type){

        MalePatient.SetActive(type == UT6Data.Genero.Hombre);
        FemalePatient.SetActive(type == UT6Data.Genero.Mujer);
        GirlPatient.SetActive(type == UT6Data.Genero.Chica);
        BoyPatient.SetActive(type == UT6Data.Genero.Chico);
        LittleBoyPatient.SetActive(type == UT6Data.Genero.ChicoInfante);
        LittleGirlPatient.SetActive(type == UT6Data.Genero.ChicaInfante);


        //Editar socket
        CharacterBasedParent[] socketsToChange = FindObjectsByType<CharacterBasedParent>(FindObjectsSortMode.None);
        foreach (CharacterBasedParent s in socketsToChange)
        {
            s.InitSocketEnparentation(type);
        }
    }

    public void ChangePatientClothing(int cloth)
    {
        ChangePatientClothing((UT6Data.Vestidura) cloth);
    }

    public void ChangePatientClothing(UT6Data.Vestidura cloth)
    {
        bool fullyDressed = cloth == UT6Data.Vestidura.Completo;
        foreach (PrendaTorsoActiveself p in prendasTorso)
        {
            p.prenda.SetActive(fullyDressed == p.activeSelf);
        }
    }
}
