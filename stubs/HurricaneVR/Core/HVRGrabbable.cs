// Stand-in for HurricaneVR's HVRGrabbable and its events (HurricaneVR.Framework.Core); not the real package.
using System;
using System.Collections.Generic;
using HurricaneVR.Framework.Core.Grabbers;
using UnityEngine;
using UnityEngine.Events;

namespace HurricaneVR.Framework.Core
{
    [Serializable] public class VRGrabberEvent : UnityEvent<HVRGrabberBase, HVRGrabbable> { }

    // Something a hand or a socket can hold. Grabbers (hands, sockets) add and remove themselves.
    public class HVRGrabbable : MonoBehaviour
    {
        public VRGrabberEvent Grabbed = new VRGrabberEvent();
        public VRGrabberEvent Released = new VRGrabberEvent();

        [NonSerialized] List<HVRGrabberBase> grabbers;
        [NonSerialized] Rigidbody rigidbodyCache;

        internal List<HVRGrabberBase> GrabberList
        {
            get { if (grabbers == null) grabbers = new List<HVRGrabberBase>(); grabbers.RemoveAll(g => !g); return grabbers; }
        }

        // The socket holding this grabbable, or null.
        [field: NonSerialized] public HVRSocket Socket { get; internal set; }
        public bool IsSocketed => Socket;

        public Rigidbody Rigidbody
        {
            get { if (!rigidbodyCache) rigidbodyCache = GetComponent<Rigidbody>(); return rigidbodyCache; }
        }
    }
}
