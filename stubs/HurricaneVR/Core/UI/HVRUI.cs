// Stand-in for HurricaneVR's UI input (HVRInputModule, HVRUIPointer; HurricaneVR.Framework.Core.UI); not the real package.
using System;
using System.Collections.Generic;
using System.Linq;
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Shared;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HurricaneVR.Framework.Core.UI
{
    // A hand's laser pointer for world-space UI. With no headset nothing is aimed: what it points at is
    // CurrentUIElement, set by whoever plays the device (a test, the host). Process runs once per frame
    // from the HVRInputModule and refreshes PointerEventData.
    public class HVRUIPointer : MonoBehaviour
    {
        public HVRHandSide HandSide;
        [SerializeField] HVRController controller;
        [NonSerialized] PointerEventData pointerEventData;

        // This hand's controller: the one set here, else the HVRInputManager's for HandSide.
        public HVRController Controller
        {
            get => controller ? controller : (HVRInputManager.Instance ? HVRInputManager.Instance.GetController(HandSide) : null);
            set => controller = value;
        }

        public PointerEventData PointerEventData
        {
            get { if (pointerEventData == null) pointerEventData = new PointerEventData(EventSystem.current); return pointerEventData; }
            set => pointerEventData = value;
        }

        // The UI object under the pointer, or null.
        [field: NonSerialized] public GameObject CurrentUIElement { get; set; }
        public bool IsHovering => CurrentUIElement;

        // Starts the frame's event data: no scroll unless something adds it, entered object = the one
        // pointed at.
        public virtual void Process()
        {
            var data = PointerEventData;
            data.scrollDelta = Vector2.zero;
            data.pointerEnter = CurrentUIElement ? CurrentUIElement : null;
        }
    }

    // The event-system module of the VR pointers: each frame it is the active module it processes every
    // active HVRUIPointer. UICanvases are the world-space canvases the pointers may hit.
    public class HVRInputModule : BaseInputModule
    {
        public List<Canvas> UICanvases = new List<Canvas>();

        public List<HVRUIPointer> Pointers =>
            FindObjectsByType<HVRUIPointer>(FindObjectsSortMode.None).Where(p => p.isActiveAndEnabled).ToList();

        public override void Process()
        {
            foreach (var pointer in Pointers) pointer.Process();
        }
    }
}
