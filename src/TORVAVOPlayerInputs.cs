/*
 * Extends HVR player inputs so that the teleport hand does nothing while its UI pointer is over a
 * UI element. That hand cannot teleport or turn then, so the joystick is free for the UI. Left, or
 * any side other than Right, uses the left pointer.
 */
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.UI;
using HurricaneVR.Framework.Shared;
using UnityEngine;

public class TORVAVOPlayerInputs : HVRPlayerInputs
{
    public HVRUIPointer UiPointerRight;
    public HVRUIPointer UiPointerLeft;

    /// <summary>
    /// Also blocked while that hand's grip hold is active. Otherwise the base teleport logic
    /// decides.
    /// </summary>
    protected override bool GetTeleportActivated()
    {
        if (GetGripHoldActive(TeleportController.Side))
            return false;
       

        switch (TeleportController.Side)
        {
            case HVRHandSide.Right:
                if (UiPointerRight.CurrentUIElement)
                    return false;
                break; 
            case HVRHandSide.Left:
            default:
                if (UiPointerLeft.CurrentUIElement)
                    return false;
                break;
        }

        return base.GetTeleportActivated();
    }
    /// <summary>
    /// Returning zero stops any turn while the teleport-side pointer is over UI, even though the
    /// grip state is not checked here.
    /// </summary>
    protected override Vector2 GetTurnAxis()
    {
        switch (TeleportController.Side)
        {
            case HVRHandSide.Right:
                if (UiPointerRight.CurrentUIElement)
                    return Vector2.zero;
                break;
            case HVRHandSide.Left:
            default:
                if (UiPointerLeft.CurrentUIElement)
                    return Vector2.zero;
                break;
        }

        return base.GetTurnAxis();
    }
}
