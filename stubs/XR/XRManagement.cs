// Stand-in for Unity's XR Plug-in Management (UnityEngine.XR.Management); not the real package. The
// project's settings exist but no headset is attached, so no loader ever initializes and activeLoader
// stays null.
namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject { }

    public sealed class XRManagerSettings : ScriptableObject
    {
        public XRLoader activeLoader => null;

        // Initializes the first loader that succeeds; with no headset there is none.
        public void InitializeLoaderSync() { }

        // With no loader initialized the manager is never initialized, so these only warn, as the real ones do.
        public void StartSubsystems() => Warn(nameof(StartSubsystems));
        public void StopSubsystems() => Warn(nameof(StopSubsystems));
        public void DeinitializeLoader() => Warn(nameof(DeinitializeLoader));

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
            return settings;
        }

        public XRManagerSettings Manager { get; private set; }
    }
}
