/*
 * Each frame, mouse-wheel scroll is added to a zoom amount clamped to 0..1, and the camera's field
 * of view is lerped from defaultFOV to maxZoomFOV by that amount. For example, zoom 0.5 between 60
 * and 15 gives 37.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Zoom : MonoBehaviour
{
    Camera camera;
    public float defaultFOV = 60;
    public float maxZoomFOV = 15;
    [Range(0, 1)]
    public float currentZoom = 0f;
    public float sensitivity = 1;

    void Awake() {
        camera = GetComponent<Camera>();
        if(camera) {
            defaultFOV = camera.fieldOfView;
        }
    }

    void Update()
    {
        currentZoom += Input.mouseScrollDelta.y * sensitivity * 0.05f;
        currentZoom = Mathf.Clamp01(currentZoom);
        camera.fieldOfView = Mathf.Lerp(defaultFOV, maxZoomFOV, currentZoom);
    }
}
