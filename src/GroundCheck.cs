/*
 * Each frame after updates, casts a short ray down and stores whether it hit in isGrounded.
 * Grounded is raised only on a hit that follows a frame without one. When selected, the ray is
 * drawn white if grounded and red if not.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GroundCheck : MonoBehaviour {

    [Tooltip("Maximum distance from the ground.")]
    public float distanceThreshold = 0.15f;
    const float OriginOffset = 0.001f;
    [Tooltip("Whether this transform is grounded now.")]
    public bool isGrounded = true;
    /// <summary>
    /// The origin is raised by OriginOffset and the distance lengthened by the same amount, so the
    /// ray starts just above the transform yet still ends distanceThreshold below it.
    /// </summary>
    Vector3 RaycastOrigin => transform.position + Vector3.up * OriginOffset;
    float RaycastDistance => distanceThreshold + OriginOffset;
    public event Action Grounded;

    void LateUpdate() {
        var result = Physics.Raycast(RaycastOrigin, Vector3.down, RaycastDistance);
        if (result) {
            if (!isGrounded) {
                Grounded?.Invoke();
            }
        }
        isGrounded = result;
    }

    void OnDrawGizmosSelected() {
        Debug.DrawLine(RaycastOrigin,
            RaycastOrigin + Vector3.down * RaycastDistance,
            isGrounded ? Color.white : Color.red);
    }
}
