/*
 * On the server, returns an item to where it spawned after it has been left away from that spot
 * for more than five seconds. It also pins socketed items to their socket's pose. OnNetworkSpawn
 * records the spawn pose and creates the stopwatch only on the server; clients return early from
 * both methods.
 */
using HurricaneVR.Framework.Core;
using MultiplayerKitForHVR.General;
using System.Diagnostics;
using Unity.Netcode;
using UnityEngine;

public class GrabableReposition : NetworkBehaviour
{
    private HVRGrabbable grababble;
    private NetworkChangeOwnership ownership;
    private Stopwatch timer;

    Vector3 spawnPos;
    Quaternion spawnRot;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if (!NetworkManager.Singleton.IsServer)
            return;

        ownership = GetComponent<NetworkChangeOwnership>();
        grababble = GetComponent<HVRGrabbable>();
        spawnPos = transform.position;
        spawnRot = transform.rotation;

        timer = new Stopwatch();
    }

    void Update()
    {
        if (!NetworkManager.Singleton.IsServer)
            return;

        // The timer starts from zero when the item is more than 0.2 units from its spawn point and
        // no one is using it.
        if (Vector3.Distance(transform.position, spawnPos) > 0.2f && !ownership.InUse.Value)
        {
            if (!timer.IsRunning)
            {
                timer.Restart();
            }
        }
        // Taking the item up stops the timer, and the next release restarts it at zero, so idle
        // time does not add up across grabs.
        if (ownership.InUse.Value)
        {
            if (timer.IsRunning)
            {
                timer.Stop();
            }
        }
        if (timer.IsRunning)
        {
            // Once started, the timer keeps running even if the item is brought back within 0.2
            // units, and it still snaps the item after 5000 ms.
            if (timer.ElapsedMilliseconds > 5000)
            {
                // Ownership goes back to the server before the item returns to its spawn pose.
                NetworkObject.ChangeOwnership(NetworkManager.ServerClientId);

                transform.SetPositionAndRotation(spawnPos, spawnRot);
                timer.Reset();
            }
        }

        // While socketed, the local position and rotation are overwritten every frame with the
        // socket's target pose for this grabbable.
        if (grababble.IsSocketed)
        {
            Vector3 socketPosition = grababble.Socket.GetTargetPosition(grababble);
            if (transform.localPosition != socketPosition)
            {
                transform.localPosition = socketPosition;
            }

            Quaternion socketRotation = grababble.Socket.GetTargetRotation(grababble);
            if (transform.localRotation != socketRotation)
            {
                transform.localRotation = socketRotation;
            }
        }
    }
}
