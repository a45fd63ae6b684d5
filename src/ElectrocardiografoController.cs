/*
 * Starts with all four objects hidden and reveals papelImpresoElectro and pegatinaPaciente on
 * request. Printing is immediate when a Nurse is among the current player roles, and otherwise it
 * is delayed ten seconds through Invoke.
 */
using UnityEngine;

public class ElectrocardiografoController : MonoBehaviour
{
    public GameObject papelImpresoElectro;
    public GameObject pegatinaPaciente;
    public GameObject dolorPrecordialText;
    public GameObject marcapasosText;

    private void Start()
    {
        papelImpresoElectro.SetActive(false);
        pegatinaPaciente.SetActive(false);
        dolorPrecordialText.SetActive(false);
        marcapasosText.SetActive(false);
    }

    public void ImprimirElectro()
    {
        if (SAIM.S.TORVAVOLobby.GetCurrentPlayerRoles().Contains(TORVAVOPlayerManager.PlayerRol.Nurse))
        {
            Imprimir();
        }
        else
        {
            Invoke(nameof(Imprimir), 10);
        }
    }

    private void Imprimir()
    {
        papelImpresoElectro.SetActive(true);
    }

    public void ColocarPegatinaPaciente(int indiceDatos)
    {
        pegatinaPaciente.SetActive(true);
        // Index 1 also shows dolorPrecordialText and index 2 shows marcapasosText; any other index
        // shows only the sticker.
        switch (indiceDatos)
        {
            case 1:
                dolorPrecordialText.SetActive(true);
                break;
            case 2:
                marcapasosText.SetActive(true);
                break;
        }
    }

    public void DesactivarElectro()
    {
        // Hides only the printout; the sticker and the texts stay as they are.
        papelImpresoElectro.SetActive(false);
    }
}
