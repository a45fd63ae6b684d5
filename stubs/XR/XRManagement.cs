// Stand-in for Unity's XR Plug-in Management (UnityEngine.XR.Management); not the real package. The
// project's settings exist but no headset is attached, so no loader ever initializes and activeLoader
// stays null.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject
    {
        public virtual bool Initialize() => true;
        public virtual bool Start() => true;
        public virtual bool Stop() => true;
        public virtual bool Deinitialize() => true;
    }

    public sealed class XRManagerSettings : ScriptableObject
    {
        [SerializeField] bool m_AutomaticLoading;
        [SerializeField] bool m_AutomaticRunning;
        [SerializeField] List<XRLoader> m_Loaders = new List<XRLoader>();
        [System.NonSerialized] bool m_InitializationComplete;
        [System.NonSerialized] bool m_Running;

        public bool automaticLoading { get => m_AutomaticLoading; set => m_AutomaticLoading = value; }
        public bool automaticRunning { get => m_AutomaticRunning; set => m_AutomaticRunning = value; }
        public IReadOnlyList<XRLoader> activeLoaders => m_Loaders;
        public XRLoader activeLoader { get; private set; }
        public bool isInitializationComplete => m_InitializationComplete;

        /// <summary>Initializes the first loader that succeeds; with no headset there is none, so activeLoader stays null.</summary>
        public void InitializeLoaderSync()
        {
            if (activeLoader != null) { Debug.LogWarning("XR Management has already initialized an active loader in this scene. Please make sure to stop all subsystems and deinitialize the active loader before initializing a new one."); return; }
            foreach (var loader in m_Loaders)
                if (loader != null && loader.Initialize()) { activeLoader = loader; m_InitializationComplete = true; return; }
            activeLoader = null;
        }

        public IEnumerator InitializeLoader()
        {
            InitializeLoaderSync();
            yield break;
        }

        public void StartSubsystems()
        {
            if (!m_InitializationComplete) { Debug.LogWarning("Call to StartSubsystems without an initialized manager.Please make sure wait for initialization to complete before calling this API."); return; }
            if (activeLoader != null) m_Running = activeLoader.Start();
        }

        public void StopSubsystems()
        {
            if (!m_InitializationComplete) { Debug.LogWarning("Call to StopSubsystems without an initialized manager.Please make sure wait for initialization to complete before calling this API."); return; }
            if (activeLoader != null) activeLoader.Stop();
            m_Running = false;
        }

        public void DeinitializeLoader()
        {
            if (!m_InitializationComplete) { Debug.LogWarning("Call to DeinitializeLoader without an initialized manager.Please make sure wait for initialization to complete before calling this API."); return; }
            StopSubsystems();
            if (activeLoader != null) activeLoader.Deinitialize();
            activeLoader = null;
            m_InitializationComplete = false;
        }
    }

    public class XRGeneralSettings : ScriptableObject
    {
        static XRGeneralSettings instance;
        static XRGeneralSettings() { Engine.OnReset += () => instance = null; }

        /// <summary>The project's XR settings (present in this VR project); the manager has no loader for a headset.</summary>
        public static XRGeneralSettings Instance => instance ??= Create();

        static XRGeneralSettings Create()
        {
            var settings = CreateInstance<XRGeneralSettings>();
            settings.name = "XRGeneralSettings";
            settings.m_LoaderManagerInstance = CreateInstance<XRManagerSettings>();
            settings.m_LoaderManagerInstance.name = "XRManagerSettings";
            return settings;
        }

        [SerializeField] XRManagerSettings m_LoaderManagerInstance;
        [SerializeField] bool m_InitManagerOnStart = true;

        public XRManagerSettings Manager { get => m_LoaderManagerInstance; set => m_LoaderManagerInstance = value; }
        public XRManagerSettings AssignedSettings => m_LoaderManagerInstance;
        public bool InitManagerOnStart => m_InitManagerOnStart;
    }
}
