using UnityEngine;

/// <summary>
/// The no-VR player's walk: the move axes (or the virtual stick's direction handed in by the touch
/// controls) set the body's velocity along where it faces, keeping its vertical speed.
/// </summary>
public class FirstPersonMovement : MonoBehaviour
{
    public float speed = 5;

    new Rigidbody rigidbody;
    Vector2 stickDirection;

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        Vector2 axes = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        // The virtual stick holds its direction until it hands in another (zero when released).
        Vector2 direction = axes != Vector2.zero ? axes : stickDirection;

        Vector3 move = transform.rotation * new Vector3(direction.x, 0, direction.y) * speed;
        rigidbody.velocity = new Vector3(move.x, rigidbody.velocity.y, move.z);
    }

    public void SetMouseDelta(Vector2 delta)
    {
        stickDirection = delta;
    }
}
