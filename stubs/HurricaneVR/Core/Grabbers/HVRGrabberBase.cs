// Stand-in for HurricaneVR's HVRGrabberBase (HurricaneVR.Framework.Core.Grabbers); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Grabbers
{
    // Base of everything that holds a grabbable (hands, sockets). Holds one grabbable at a time.
    public abstract class HVRGrabberBase : MonoBehaviour
    {
        public VRGrabberEvent Grabbed = new VRGrabberEvent();

        [field: NonSerialized] public HVRGrabbable GrabbedTarget { get; protected set; }

        public virtual bool CanGrab(HVRGrabbable grabbable)
            => grabbable && grabbable.isActiveAndEnabled && isActiveAndEnabled && !GrabbedTarget;

        // Grabs when CanGrab allows it (or always when forced); a grabbable held by another socket is
        // taken out of it first.
        public bool TryGrab(HVRGrabbable grabbable, bool force = false)
        {
            if (!grabbable) return false;
            if (GrabbedTarget == grabbable) return true;
            if (!force && !CanGrab(grabbable)) return false;
            if (GrabbedTarget) ForceRelease();
            if (grabbable.Socket && grabbable.Socket != this) grabbable.Socket.ForceRelease();
            GrabbedTarget = grabbable;
            grabbable.GrabberList.Add(this);
            OnGrabbed(grabbable);
            Grabbed.Invoke(this, grabbable);
            grabbable.Grabbed.Invoke(this, grabbable);
            return true;
        }

        public void ForceRelease()
        {
            var grabbable = GrabbedTarget;
            if (ReferenceEquals(grabbable, null)) return;
            GrabbedTarget = null;
            grabbable.GrabberList.Remove(this);
            if (!grabbable) return;
            OnReleased(grabbable);
            grabbable.Released.Invoke(this, grabbable);
        }

        // Marks a grabbable as the one this grabber is over; nothing here watches the hover.
        public void Hover(HVRGrabbable grabbable) { }

        protected virtual void OnGrabbed(HVRGrabbable grabbable) { }
        protected virtual void OnReleased(HVRGrabbable grabbable) { }
    }
}
