using HurricaneVR.Framework.Components;
using HurricaneVR.TechDemo.Scripts;

namespace MultiplayerKitForHVR.Assets
{
    /// <summary>
    /// The kit's keypad beside the tech demo's: key presses go through NetworkedKeyPad so every peer
    /// types the same entry, and NetworkUnlock unlocks it on each peer.
    /// </summary>
    public class Keypad : DemoKeypad
    {
        protected override void OnButtonDown(HVRPhysicsButton button)
        {
            DemoKeypadButton key = button as DemoKeypadButton;
            if (key) GetComponent<NetworkedKeyPad>().OnButtonDownServerRpc(key.Key);
        }

        public void NetworkUnlock()
        {
            Unlock();
        }
    }
}
