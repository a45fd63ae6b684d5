/*
 * Picks the player rig on spawn. The owner activates either the VR or the non-VR rig according to
 * isNoVRPlayer, while other clients only hide the non-VR rig.
 */
using UnityEngine;
using Unity.Netcode;

public class PlayerController : NetworkBehaviour
{
    public GameObject vrPlayer;
    public GameObject noVrPlayer;

    public bool isNoVRPlayer;
    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if (IsOwner)
        {
            SetUpPlayerMode(isNoVRPlayer);
        }
        else
        {
            noVrPlayer.SetActive(false);
        }

    }

    /// <summary>
    /// The two rigs are always set to opposite active states.
    /// </summary>
    public void SetUpPlayerMode(bool NoVR)
    {
        vrPlayer.SetActive(!NoVR);
        noVrPlayer.SetActive(NoVR);
    }
}
