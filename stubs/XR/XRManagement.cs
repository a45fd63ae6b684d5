// Stand-in for Unity's XR Plug-in Management (UnityEngine.XR.Management); not the real package. The
// project's settings exist; a loader initializes only when the start program says a headset is
// attached (HeadsetAttached), as XR initializes on startup, and activeLoader stays null otherwise.
namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject { }

    sealed class HeadsetLoader : XRLoader { }

    public sealed class XRManagerSettings : ScriptableObject
    {
        // Set by the start program: a headset is attached to this machine.
        public static bool HeadsetAttached;
        XRLoader loader;

        public XRLoader activeLoader => loader;

        // Initializes the first loader that succeeds; with no headset there is none.
        public void InitializeLoaderSync() { if (HeadsetAttached && loader == null) loader = CreateInstance<HeadsetLoader>(); }

        // Without an initialized loader these only warn, as the real ones do.
        public void StartSubsystems() { if (loader == null) Warn(nameof(StartSubsystems)); }
        public void StopSubsystems() { if (loader == null) Warn(nameof(StopSubsystems)); }
        public void DeinitializeLoader() { if (loader == null) Warn(nameof(DeinitializeLoader)); loader = null; }

        static void Warn(string api) =>
            Debug.LogWarning($"Call to {api} without an initialized manager.Please make sure wait for initialization to complete before calling this API.");
    }

    public class XRGeneralSettings : ScriptableObject
    {
        static XRGeneralSettings instance;
        static XRGeneralSettings() { Engine.OnReset += () => instance = null; }

        // The project's XR settings (present in this VR project); the manager has no loader for a headset.
        public static XRGeneralSettings Instance => instance ??= Create();

        static XRGeneralSettings Create()
        {
            var settings = CreateInstance<XRGeneralSettings>();
            settings.Manager = CreateInstance<XRManagerSettings>();
            settings.Manager.InitializeLoaderSync();
            return settings;
        }

        public XRManagerSettings Manager { get; private set; }
    }
}
