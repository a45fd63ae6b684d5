using UnityEngine;

public class UiTouchConroller : MonoBehaviour
{
    public FirstPersonLook fpsLook;
    public FirstPersonMovement fpsMove;
    public NoVRInteraction fpsClick;
    void Start()
    {
        // Touch controls stay only on mobile; elsewhere the object is disabled at start.
        if (!Application.isMobilePlatform)
        {
            gameObject.SetActive(false);
        }
    }


    public void VirtualMoveInput(Vector2 virtualMoveDirection)
    {
        // The virtual stick's direction stands in for the move keys while none is held.
        fpsMove.SetMouseDelta(virtualMoveDirection);
    }

    public void VirtualLookInput(Vector2 virtualLookDirection)
    {
        fpsLook.SetMouseDelta(virtualLookDirection);
    }

    public void ClickInput()
    {
        fpsClick.SetTouchClick();
    }
}
