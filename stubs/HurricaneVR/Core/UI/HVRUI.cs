// Stand-in for HurricaneVR's UI input (HVRInputModule, HVRUIPointer; HurricaneVR.Framework.Core.UI); not the real package.
using System;
using System.Collections.Generic;
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Shared;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HurricaneVR.Framework.Core.UI
{
    // A hand's laser pointer for world-space UI. With no headset nothing is aimed: what it points at is
    // CurrentUIElement, set by whoever plays the device (a test, the host). Process runs once per frame
    // from the HVRInputModule and starts the frame's event data with no scroll.
    public class HVRUIPointer : MonoBehaviour
    {
        public HVRHandSide HandSide;
        [NonSerialized] PointerEventData pointerEventData;

        // This hand's controller (the HVRInputManager's for HandSide).
        public HVRController Controller => HVRInputManager.Instance ? HVRInputManager.Instance.GetController(HandSide) : null;

        public PointerEventData PointerEventData => pointerEventData ??= new PointerEventData(EventSystem.current);

        [field: NonSerialized] public GameObject CurrentUIElement { get; set; }

        public virtual void Process() => PointerEventData.scrollDelta = Vector2.zero;
    }

    // The event-system module of the VR pointers: each frame it is the active module it processes every
    // active HVRUIPointer. UICanvases are the world-space canvases the pointers may hit.
    public class HVRInputModule : BaseInputModule
    {
        public List<Canvas> UICanvases = new List<Canvas>();

        public override void Process()
        {
            foreach (var pointer in FindObjectsByType<HVRUIPointer>(FindObjectsSortMode.None))
                if (pointer.isActiveAndEnabled) pointer.Process();
        }
    }
}
