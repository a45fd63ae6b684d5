// Stand-in for HurricaneVR's tech demo keypad (DemoKeypad, DemoKeypadButton; HurricaneVR.TechDemo.Scripts); not the real package.
using System;
using HurricaneVR.Framework.Components;
using TMPro;
using UnityEngine;

namespace HurricaneVR.TechDemo.Scripts
{
    // A keypad key: a physics button carrying its character ('<' erases, '+' enters).
    public class DemoKeypadButton : HVRPhysicsButton
    {
        public char Key;
    }

    // A code lock. Its child DemoKeypadButtons (wired in Start) type into Entry, shown on Display padded
    // with '*'; entering the right Code unlocks it.
    public class DemoKeypad : MonoBehaviour
    {
        public string Code = "1234";
        public string Entry = "";
        public TMP_Text Display;

        [NonSerialized] DemoKeypadButton[] buttons;

        public int MaxLength => Code != null ? Code.Length : 0;
        public int Index => Entry != null ? Entry.Length : 0;
        [field: NonSerialized] public bool IsUnlocked { get; private set; }

        protected virtual void Start()
        {
            if (Entry == null) Entry = "";
            if (buttons == null)
            {
                buttons = GetComponentsInChildren<DemoKeypadButton>(true);
                foreach (var b in buttons) b.ButtonDown.AddListener(OnButtonDown);
            }
            UpdateDisplay();
        }

        protected virtual void OnButtonDown(HVRPhysicsButton button)
        {
            var key = button as DemoKeypadButton;
            if (!key) return;
            if (key.Key == '<')
            {
                if (Entry.Length == 0) return;
                Entry = Entry.Substring(0, Entry.Length - 1);
            }
            else if (key.Key == '+')
            {
                if (Code == Entry) Unlock();
            }
            else if (Index >= 0 && Index < MaxLength)
            {
                Entry += key.Key.ToString();
            }
            UpdateDisplay();
        }

        protected void Unlock() => IsUnlocked = true;

        protected void UpdateDisplay()
        {
            if (Display) Display.text = (Entry ?? "").PadLeft(MaxLength, '*');
        }
    }
}
