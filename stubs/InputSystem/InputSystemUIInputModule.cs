// Stand-in for the Input System's UI input module (UnityEngine.InputSystem.UI); not the real package.
// It is the EventSystem's module for a player without a headset; pointer clicks reach the UI through
// the start program, so processing has nothing to read from a device here.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        [SerializeField] float m_MoveRepeatDelay = 0.5f;
        [SerializeField] float m_MoveRepeatRate = 0.1f;
        [SerializeField] bool m_DeselectOnBackgroundClick = true;

        public float moveRepeatDelay { get => m_MoveRepeatDelay; set => m_MoveRepeatDelay = value; }
        public float moveRepeatRate { get => m_MoveRepeatRate; set => m_MoveRepeatRate = value; }
        public bool deselectOnBackgroundClick { get => m_DeselectOnBackgroundClick; set => m_DeselectOnBackgroundClick = value; }

        public override void Process() { }

        /// <summary>Whether Mouse.current's position is over a UI object that takes raycasts.</summary>
        public override bool IsPointerOverGameObject(int pointerId)
        {
            var es = eventSystem;
            if (es == null || Mouse.current == null) return false;
            var data = new PointerEventData(es) { pointerId = pointerId, position = Mouse.current.position.ReadValue() };
            var hits = new List<RaycastResult>();
            es.RaycastAll(data, hits);
            return hits.Count > 0;
        }
    }
}
