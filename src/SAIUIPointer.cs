/*
 * Extends the HVR UI pointer: joystick input longer than 0.1 becomes the UI scroll delta after
 * normal processing.
 */
using HurricaneVR.Framework.Core.UI;
using UnityEngine;

public class SAIUIPointer : HVRUIPointer
{
    public override void Process()
    {
        base.Process();
        Vector2 joystic = Controller.JoystickAxis;
        if (joystic.magnitude > .1f)
            PointerEventData.scrollDelta = joystic;
    }
}
