using HurricaneVR.Framework.Core.Grabbers;

namespace MultiplayerKitForHVR.General
{
    /// <summary>
    /// The kit's socket for networked grabbables: an HVRSocket that the interactions and the no-VR
    /// controls place into and take from.
    /// </summary>
    public class NetworkedSocketScript : HVRSocket
    {
    }
}
