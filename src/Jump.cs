/*
 * When the Jump button is pressed, pushes the Rigidbody up with a force of 100 times jumpStrength
 * and raises Jumped. This happens only if no GroundCheck is assigned or it reports grounded.
 */
using System;
using UnityEngine;

public class Jump : MonoBehaviour {
    new Rigidbody rigidbody;

    [SerializeField]
    [Tooltip("Prevents jumping when the transform is in mid-air.")]
    GroundCheck groundCheck;

    public float jumpStrength = 2f;

    public event Action Jumped;

    private void Reset() {
        // Try to get groundCheck.
        groundCheck = GetComponentInChildren<GroundCheck>();
    }

    private void Awake() {
        rigidbody = GetComponent<Rigidbody>();
    }

    private void LateUpdate() {
        if (Input.GetButtonDown("Jump")) {
            // With no groundCheck assigned, jumps are allowed in mid-air.
            if (!groundCheck || groundCheck.isGrounded) {
                rigidbody.AddForce(Vector3.up * 100 * jumpStrength);
                Jumped?.Invoke();
            }
        }
    }
}
