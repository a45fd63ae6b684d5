// Stand-in for Unity's UnityEngine.EventSystems (the Unity UI package is not on this machine):
// EventSystem (current, selection, raycasts, ticking the input module), event data, raycast results,
// raycasters, input modules and the handler interfaces the UI uses. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => !this;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() => m_Used = false;
        public virtual void Use() => m_Used = true;
        public virtual bool used => m_Used;
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule => m_EventSystem != null ? m_EventSystem.currentInputModule : null;
        public GameObject selectedObject
        {
            get => m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null;
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        GameObject m_PointerPress;
        public GameObject pointerPress { get => m_PointerPress; set { if (m_PointerPress == value) return; lastPress = m_PointerPress; m_PointerPress = value; } }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public Camera enterEventCamera => pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null;
        public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
        public bool IsScrolling() => scrollDelta.sqrMagnitude > 0f;
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; set => m_GameObject = value; }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public int displayIndex;
        public bool isValid => module != null && gameObject != null;
        public void Clear() => this = default;
        public override string ToString() => isValid ? $"Name: {gameObject.name}\nmodule: {module.name}\ndistance: {distance}\ndepth: {depth}" : "";
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;
        public virtual int renderOrderPriority => int.MinValue;
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        [NonSerialized] protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        EventSystem m_EventSystem;
        protected EventSystem eventSystem => m_EventSystem ? m_EventSystem : (m_EventSystem = GetComponent<EventSystem>());

        public abstract void Process();
        public virtual bool IsModuleSupported() => true;
        public virtual bool ShouldActivateModule() => enabled && gameObject.activeInHierarchy;
        public virtual void ActivateModule() { }
        public virtual void DeactivateModule() { }
        public virtual void UpdateModule() { }

        /// <summary>Whether the mouse pointer (Input.mousePosition) is over a UI object that takes raycasts.</summary>
        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            var es = eventSystem;
            if (es == null) return false;
            var data = new PointerEventData(es) { pointerId = pointerId, position = Input.mousePosition };
            var hits = new List<RaycastResult>();
            es.RaycastAll(data, hits);
            return hits.Count > 0;
        }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var r in candidates) if (r.gameObject != null) return r;
            return default;
        }
    }

    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() { Engine.OnReset += () => systems.Clear(); }

        public static EventSystem current
        {
            get { systems.RemoveAll(s => !s); return systems.Count > 0 ? systems[0] : null; }
            set
            {
                if (!value) return;
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;
        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] BaseInputModule m_CurrentInputModule;
        [NonSerialized] bool m_SelectionGuard;

        public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }
        public bool sendNavigationEvents { get => m_sendNavigationEvents; set => m_sendNavigationEvents = value; }
        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }
        public GameObject currentSelectedGameObject => m_CurrentSelected ? m_CurrentSelected : null;
        public BaseInputModule currentInputModule => m_CurrentInputModule ? m_CurrentInputModule : null;
        public bool alreadySelecting => m_SelectionGuard;

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable()
        {
            if (m_CurrentInputModule) { m_CurrentInputModule.DeactivateModule(); m_CurrentInputModule = null; }
            systems.Remove(this);
        }

        protected override void Start()
        {
            if (m_FirstSelected && !m_CurrentSelected) SetSelectedGameObject(m_FirstSelected);
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Deselects the current object (IDeselectHandler) and selects the new one (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + (selected ? selected.name : "null") + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            try
            {
                var old = m_CurrentSelected;
                if (old) foreach (var h in Handlers<IDeselectHandler>(old)) h.OnDeselect(pointer);
                m_CurrentSelected = selected;
                if (selected) foreach (var h in Handlers<ISelectHandler>(selected)) h.OnSelect(pointer);
            }
            finally { m_SelectionGuard = false; }
        }

        static IEnumerable<T> Handlers<T>(GameObject go) =>
            go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();

        /// <summary>Raycasts through every active raycaster and sorts the hits front to back.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in FindObjectsByType<BaseRaycaster>(FindObjectsSortMode.None))
                if (r.IsActive()) r.Raycast(eventData, raycastResults);
            var sorted = raycastResults.Select((h, i) => (h, i))
                .OrderByDescending(p => p.h.module != null ? p.h.module.sortOrderPriority : int.MinValue)
                .ThenByDescending(p => p.h.module != null ? p.h.module.renderOrderPriority : int.MinValue)
                .ThenByDescending(p => p.h.sortingLayer)
                .ThenByDescending(p => p.h.sortingOrder)
                .ThenByDescending(p => p.h.depth)
                .ThenBy(p => p.h.distance)
                .ThenBy(p => p.i)
                .Select(p => p.h).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) => currentInputModule != null && currentInputModule.IsPointerOverGameObject(pointerId);

        /// <summary>Each frame the current EventSystem updates its input modules, activates the first that should be, and lets it process.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            var modules = GetComponents<BaseInputModule>().Where(m => m.IsActive()).ToArray();
            foreach (var m in modules) m.UpdateModule();
            BaseInputModule chosen = null;
            foreach (var m in modules)
                if (m.IsModuleSupported() && m.ShouldActivateModule()) { chosen = m; break; }
            if (chosen != m_CurrentInputModule)
            {
                if (m_CurrentInputModule) m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = chosen;
                if (chosen) chosen.ActivateModule();
            }
            if (m_CurrentInputModule) m_CurrentInputModule.Process();
        }
    }
}
