/*
 * Turns this object every frame to face the main camera, when one exists.
 */
using UnityEngine;

public class PlayerNameLabel : MonoBehaviour
{
    void Update()
    {
        if (Camera.main)
            transform.LookAt(Camera.main.transform);
    }
}
