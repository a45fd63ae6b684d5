// Stand-in for HurricaneVR's HVRGrabberBase (HurricaneVR.Framework.Core.Grabbers); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Grabbers
{
    // Base of everything that holds a grabbable (hands, sockets). Holds one grabbable at a time.
    public abstract class HVRGrabberBase : MonoBehaviour
    {
        public bool AllowGrabbing = true;
        public bool AllowHovering = true;

        public VRGrabberEvent Grabbed = new VRGrabberEvent();
        public VRGrabberEvent Released = new VRGrabberEvent();
        public VRGrabberEvent HoverEnter = new VRGrabberEvent();
        public VRGrabberEvent HoverExit = new VRGrabberEvent();

        [field: NonSerialized] public HVRGrabbable GrabbedTarget { get; protected set; }
        [field: NonSerialized] public HVRGrabbable HoverTarget { get; protected set; }

        public bool IsGrabbing => GrabbedTarget;
        public bool IsHovering => HoverTarget;

        public virtual bool CanGrab(HVRGrabbable grabbable)
            => grabbable && grabbable.isActiveAndEnabled && isActiveAndEnabled && AllowGrabbing && !IsGrabbing;

        public virtual bool CanHover(HVRGrabbable grabbable)
            => grabbable && isActiveAndEnabled && AllowHovering && !IsGrabbing;

        // Grabs when CanGrab allows it (or always when forced); a grabbable held by another socket is
        // taken out of it first.
        public bool TryGrab(HVRGrabbable grabbable, bool force = false)
        {
            if (!grabbable) return false;
            if (GrabbedTarget == grabbable) return true;
            if (!force && !CanGrab(grabbable)) return false;
            if (IsGrabbing) ForceRelease();
            if (grabbable.Socket && grabbable.Socket != this) grabbable.Socket.ForceRelease();
            if (HoverTarget) UnHover();
            GrabbedTarget = grabbable;
            grabbable.GrabberList.Add(this);
            OnGrabbed(grabbable);
            Grabbed.Invoke(this, grabbable);
            grabbable.Grabbed.Invoke(this, grabbable);
            return true;
        }

        public virtual void ForceRelease()
        {
            var grabbable = GrabbedTarget;
            if (ReferenceEquals(grabbable, null)) return;
            GrabbedTarget = null;
            grabbable.GrabberList.Remove(this);
            if (!grabbable) return;
            OnReleased(grabbable);
            Released.Invoke(this, grabbable);
            grabbable.Released.Invoke(this, grabbable);
        }

        // Marks a grabbable as the one this grabber is over (a hand reaching it, an item held over a socket).
        public virtual void Hover(HVRGrabbable grabbable)
        {
            if (!grabbable || HoverTarget == grabbable || !CanHover(grabbable)) return;
            if (HoverTarget) UnHover();
            HoverTarget = grabbable;
            HoverEnter.Invoke(this, grabbable);
            grabbable.HoverEnter.Invoke(this, grabbable);
        }

        public virtual void UnHover()
        {
            var grabbable = HoverTarget;
            HoverTarget = null;
            if (!grabbable) return;
            HoverExit.Invoke(this, grabbable);
            grabbable.HoverExit.Invoke(this, grabbable);
        }

        protected virtual void OnGrabbed(HVRGrabbable grabbable) { }
        protected virtual void OnReleased(HVRGrabbable grabbable) { }
    }
}
