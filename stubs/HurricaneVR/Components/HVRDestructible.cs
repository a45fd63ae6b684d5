// Stand-in for HurricaneVR's HVRDestructible (HurricaneVR.Framework.Components); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Components
{
    // Breaks once: the DestroyedVersion (pieces) appears at its pose and the whole object is destroyed.
    public class HVRDestructible : MonoBehaviour
    {
        public GameObject DestroyedVersion;
        public bool RemoveDebris = true;
        public float RemoveDebrisTimer = 10f;

        [field: NonSerialized] public bool Destroyed { get; private set; }

        public virtual void Destroy()
        {
            if (Destroyed) return;
            Destroyed = true;
            if (DestroyedVersion)
            {
                var debris = Instantiate(DestroyedVersion, transform.position, transform.rotation);
                if (RemoveDebris) Destroy(debris, RemoveDebrisTimer);
            }
            Destroy(gameObject);
        }
    }
}
