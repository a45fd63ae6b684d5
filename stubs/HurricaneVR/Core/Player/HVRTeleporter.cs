// Stand-in for HurricaneVR's HVRTeleporter and HVRTeleportMarker (HurricaneVR.Framework.Core.Player); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Player
{
    // The teleport aim marker: Activated while the player aims a teleport.
    public class HVRTeleportMarker : MonoBehaviour
    {
        [field: NonSerialized] public bool Activated { get; private set; }

        public void Activate() => Activated = true;
        public void Deactivate() => Activated = false;
    }

    // With no headset there is no aiming here: nothing teleports.
    public class HVRTeleporter : MonoBehaviour { }
}
