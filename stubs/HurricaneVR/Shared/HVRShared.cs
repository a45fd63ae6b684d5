// Stand-in for HurricaneVR's shared enums (HurricaneVR.Framework.Shared); not the real package.
namespace HurricaneVR.Framework.Shared
{
    public enum HVRAxis { X, Y, Z, XNegative, YNegative, ZNegative }

    public enum HVRHandSide { Left, Right }
}
