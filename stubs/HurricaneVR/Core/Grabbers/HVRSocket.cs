// Stand-in for HurricaneVR's HVRSocket (HurricaneVR.Framework.Core.Grabbers); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Grabbers
{
    // Holds one grabbable at its target pose: parented to the socket (unless told not to), its body
    // made kinematic; releasing puts back its parent and body state.
    public class HVRSocket : HVRGrabberBase
    {
        public bool CanInteract = true;

        [NonSerialized] Transform releaseParent;
        [NonSerialized] bool hadBody, wasKinematic, ignoreParentNow;

        public override bool CanGrab(HVRGrabbable grabbable)
            => base.CanGrab(grabbable) && CanInteract && !grabbable.IsSocketed;

        public bool CanGrabbableBeRemoved(HVRHandGrabber hand) => CanInteract;

        // Socketing from code is forced (as when a socket starts with an item): the socket's own rules
        // (CanGrab) are for hands and hovering items. Other holders let go first.
        public bool TryGrab(HVRGrabbable grabbable, bool ignoreGrabSound = false, bool ignoreParent = false)
        {
            if (!grabbable) return false;
            if (GrabbedTarget == grabbable) return true;
            foreach (var g in grabbable.GrabberList.ToArray()) if (g != this) g.ForceRelease();
            ignoreParentNow = ignoreParent;
            return base.TryGrab(grabbable, true);
        }

        // Local pose (in the socket's space) the held grabbable sits at.
        public Vector3 GetTargetPosition(HVRGrabbable grabbable) => Vector3.zero;
        public Quaternion GetTargetRotation(HVRGrabbable grabbable) => Quaternion.identity;

        protected override void OnGrabbed(HVRGrabbable grabbable)
        {
            grabbable.Socket = this;
            var t = grabbable.transform;
            releaseParent = t.parent;
            var rb = grabbable.Rigidbody;
            hadBody = rb;
            if (hadBody)
            {
                wasKinematic = rb.isKinematic;
                rb.isKinematic = true;
                rb.velocity = Vector3.zero;
            }
            if (ignoreParentNow)
                t.SetPositionAndRotation(transform.TransformPoint(GetTargetPosition(grabbable)), transform.rotation * GetTargetRotation(grabbable));
            else
            {
                t.SetParent(transform, true);
                t.SetLocalPositionAndRotation(GetTargetPosition(grabbable), GetTargetRotation(grabbable));
            }
        }

        protected override void OnReleased(HVRGrabbable grabbable)
        {
            if (grabbable.Socket == this) grabbable.Socket = null;
            var t = grabbable.transform;
            if (t.parent == transform) t.SetParent(releaseParent ? releaseParent : null, true);
            releaseParent = null;
            var rb = grabbable.Rigidbody;
            if (hadBody && rb) rb.isKinematic = wasKinematic;
        }
    }
}
