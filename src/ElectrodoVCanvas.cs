/*
 * Turns this object every frame to face the main camera, and skips the frame when there is none.
 */
using UnityEngine;

public class ElectrodoVCanvas : MonoBehaviour
{
    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }
        transform.LookAt(Camera.main.transform.position);
    }
}
