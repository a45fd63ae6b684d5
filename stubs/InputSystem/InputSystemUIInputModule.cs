// Stand-in for the Input System's UI input module (UnityEngine.InputSystem.UI); not the real package.
// It is the EventSystem's module for a player without a headset; pointer clicks reach the UI through
// the start program, so processing has nothing to read from a device here.
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        public override void Process() { }
    }
}
