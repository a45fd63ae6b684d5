using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    /// <summary>
    /// An on-screen stick or touch area of the touch controls, as the scene's UI holds one: a drag
    /// (the start program's "stick" command) hands its direction to the listeners.
    /// </summary>
    public class VirtualStick : MonoBehaviour
    {
        public UnityEvent<Vector2> onDrag = new UnityEvent<Vector2>();

        public void Drag(Vector2 direction) => onDrag.Invoke(direction);
    }
}
