using UnityEngine;

/// <summary>
/// The scene's stand-in nurse: shown only when no player of the session has the Nurse role, so the
/// nurse's part of the scene still has someone doing it.
/// </summary>
public class EnfermeraFakeController : MonoBehaviour
{
    public GameObject enfermera;

    public void InitialSetup(UT6Data.Ejercicio ejercicio)
    {
        enfermera.SetActive(!SAIM.S.TORVAVOLobby.GetCurrentPlayerRoles().Contains(TORVAVOPlayerManager.PlayerRol.Nurse));
    }
}
