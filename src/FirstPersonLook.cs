using UnityEngine;

/// <summary>
/// The no-VR player's view: the mouse (or a delta handed in by the touch controls) turns the body
/// left and right and tilts this camera up and down.
/// </summary>
public class FirstPersonLook : MonoBehaviour
{
    [SerializeField]
    Transform character;
    public float sensitivity = 2;

    Vector2 lookAngles;
    Vector2? handedDelta;

    void Update()
    {
        // A delta handed in by the touch controls is used once, instead of the mouse.
        Vector2 delta = handedDelta ?? new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
        handedDelta = null;

        lookAngles += delta * sensitivity;
        lookAngles.y = Mathf.Clamp(lookAngles.y, -90, 90);

        transform.localRotation = Quaternion.AngleAxis(-lookAngles.y, Vector3.right);
        character.localRotation = Quaternion.AngleAxis(lookAngles.x, Vector3.up);
    }

    public void SetMouseDelta(Vector2 delta)
    {
        handedDelta = delta;
    }
}
