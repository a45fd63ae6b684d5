// Stand-in for HurricaneVR's HVRHandGrabber (HurricaneVR.Framework.Core.Grabbers); not the real package.
namespace HurricaneVR.Framework.Core.Grabbers
{
    // A hand. With no headset nothing moves it; TryGrab takes a grabbable, out of its socket only if
    // the socket lets it go.
    public class HVRHandGrabber : HVRGrabberBase
    {
        public override bool CanGrab(HVRGrabbable grabbable)
        {
            if (!base.CanGrab(grabbable)) return false;
            return !grabbable.IsSocketed || grabbable.Socket.CanGrabbableBeRemoved(this);
        }
    }
}
