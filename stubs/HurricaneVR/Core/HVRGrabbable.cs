// Stand-in for HurricaneVR's HVRGrabbable and its events (HurricaneVR.Framework.Core); not the real package.
using System;
using System.Collections.Generic;
using HurricaneVR.Framework.Core.Grabbers;
using UnityEngine;
using UnityEngine.Events;

namespace HurricaneVR.Framework.Core
{
    [Serializable] public class VRGrabberEvent : UnityEvent<HVRGrabberBase, HVRGrabbable> { }
    [Serializable] public class VRSocketEvent : UnityEvent<HVRSocket, HVRGrabbable> { }

    // Something a hand or a socket can hold. Grabbers (hands, sockets) add and remove themselves.
    public class HVRGrabbable : MonoBehaviour
    {
        public VRGrabberEvent Grabbed = new VRGrabberEvent();
        public VRGrabberEvent Released = new VRGrabberEvent();
        public VRGrabberEvent HoverEnter = new VRGrabberEvent();
        public VRGrabberEvent HoverExit = new VRGrabberEvent();
        public VRSocketEvent Socketed = new VRSocketEvent();
        public VRSocketEvent UnSocketed = new VRSocketEvent();

        [NonSerialized] List<HVRGrabberBase> grabbers;
        [NonSerialized] Rigidbody rigidbodyCache;

        internal List<HVRGrabberBase> GrabberList
        {
            get { if (grabbers == null) grabbers = new List<HVRGrabberBase>(); grabbers.RemoveAll(g => !g); return grabbers; }
        }

        public List<HVRGrabberBase> Grabbers => new List<HVRGrabberBase>(GrabberList);
        public int GrabberCount => GrabberList.Count;
        public bool IsBeingHeld => GrabberList.Count > 0;
        public HVRGrabberBase PrimaryGrabber => GrabberList.Count > 0 ? GrabberList[0] : null;

        // The socket holding this grabbable, or null.
        [field: NonSerialized] public HVRSocket Socket { get; internal set; }
        public bool IsSocketed => Socket;

        public Rigidbody Rigidbody
        {
            get { if (!rigidbodyCache) rigidbodyCache = GetComponent<Rigidbody>(); return rigidbodyCache; }
        }

        // Every grabber (hands and socket) lets go.
        public void ForceRelease()
        {
            foreach (var g in GrabberList.ToArray()) g.ForceRelease();
        }
    }
}
