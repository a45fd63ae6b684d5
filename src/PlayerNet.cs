/*
 * Sets up a networked player on spawn. For the owner, it finds every Canvas in the scene, inactive
 * ones included, and wires up the world-space ones. A VR player registers them with the HVR input
 * module, and a non-VR player sets their event camera to its own camera. For a remote copy, it
 * deactivates the listed objects and disables the listed components and colliders so that only the
 * owner's local setup runs them.
 */
using HurricaneVR.Framework.Core.UI;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

    public class PlayerNet : NetworkBehaviour
    {
        public List<GameObject> playerObjects = new List<GameObject>();
        public List<Behaviour> playerComponents = new List<Behaviour>();
        public List<Collider> playerColliders = new List<Collider>();
        public bool isVRPlayer;

        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
            if (IsOwner)
            {
                // Looked up once per owner spawn. Screen-space canvases are ignored in both
                // branches below.
                Canvas[] canvases = FindObjectsByType<Canvas>(FindObjectsInactive.Include, FindObjectsSortMode.None);
                Camera playerCamera = GetComponentInChildren<Camera>();

                if (isVRPlayer)
                {
                    foreach (Canvas c in canvases)
                    {
                        if (c.renderMode == RenderMode.WorldSpace)
                            FindFirstObjectByType<HVRInputModule>().UICanvases.Add(c);
                    }
                 
                }
                else
                {
                    foreach (Canvas c in canvases)
                    {
                        if (c.renderMode == RenderMode.WorldSpace)
                    c.worldCamera = playerCamera;
                    }               
                }
            }
            else
            {
                // The three lists are set in the Inspector. Entries are only turned off here,
                // never turned back on.
                foreach (GameObject o in playerObjects)
                {
                    o.SetActive(false);
                }
                foreach (Behaviour b in playerComponents)
                {
                    b.enabled = false;
                }
                foreach (Collider c in playerColliders)
                {
                    c.enabled = false;
                }
            }
        }
    }
