/*
 * Starts and stops the XR loader on demand through XR Management's general settings, and records
 * afterwards whether a loader is active.
 */
using UnityEngine;
using UnityEngine.XR.Management;

public class SAIXRManager : MonoBehaviour
{
    private bool XREnabled;
    public void Awake()
    {
        TORVAVOPlayerManager.PlayerVRMode VRMode = Application.platform == RuntimePlatform.WebGLPlayer ? TORVAVOPlayerManager.PlayerVRMode.NoVR : TORVAVOPlayerManager.PlayerVRMode.VR;
    }
    public bool IsXREnabled()
    {
        // With no XR general settings there is no loader, so XR counts as off.
        if (XRGeneralSettings.Instance == null) return false;
        return XRGeneralSettings.Instance.Manager.activeLoader != null;
    }
    public void EnableVisor()
    {
        // The loader must be initialized before its subsystems can start; DisableVisor undoes
        // these two steps in reverse order.
        XRGeneralSettings.Instance.Manager.InitializeLoaderSync();
        XRGeneralSettings.Instance.Manager.StartSubsystems();

        this.XREnabled = IsXREnabled();
    }
    public void DisableVisor()
    {
        XRGeneralSettings.Instance.Manager.StopSubsystems();
        XRGeneralSettings.Instance.Manager.DeinitializeLoader();

        this.XREnabled = IsXREnabled();
    }
}
