/*
 * Lets the owning client, not the server, drive this object's synced transform.
 */
using Unity.Netcode.Components;
using UnityEngine;

namespace MultiplayerKitForHVR.Manager
{
    public class ClientNetworkTransform : NetworkTransform
    { 
        protected override bool OnIsServerAuthoritative()
        {
            return false;
        }
    }
}
