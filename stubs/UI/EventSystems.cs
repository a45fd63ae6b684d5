// Stand-in for Unity's UnityEngine.EventSystems (the Unity UI package is not on this machine):
// EventSystem (current, selection, ticking the input module), event data, input modules and the
// selection handler interfaces the UI uses. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped; Unity's event data keeps it and exposes
        /// currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 scrollDelta { get; set; }
    }

    /// <summary>
    /// Empty here; Unity's RaycastResult carries the hit gameObject, distance, screen position and
    /// more.
    /// </summary>
    public struct RaycastResult { }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem() { Engine.OnReset += () => systems.Clear(); }

        public static EventSystem current
        {
            get { systems.RemoveAll(s => !s); return systems.Count > 0 ? systems[0] : null; }
        }

        [System.NonSerialized] GameObject m_CurrentSelected;
        [System.NonSerialized] bool m_SelectionGuard;

        public GameObject currentSelectedGameObject => m_CurrentSelected ? m_CurrentSelected : null;
        public bool alreadySelecting => m_SelectionGuard;

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() => systems.Remove(this);

        // Deselects the current object (IDeselectHandler) and selects the new one (ISelectHandler).
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + (selected ? selected.name : "null") + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            var pointer = new BaseEventData(this);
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

        // Each frame the current EventSystem lets its first active input module process.
        protected virtual void Update()
        {
            if (current != this) return;
            GetComponents<BaseInputModule>().FirstOrDefault(m => m.IsActive())?.Process();
        }
    }
}
