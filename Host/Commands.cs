using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Core.UI;
using HurricaneVR.Framework.Shared;
using TMPro;
using Unity.Services.Bellelia;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XR;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// A player's typed commands, one a line, and what the screen shows after each.
    /// </summary>
    public static class Commands
    {
        /// <summary>Game time that a command lets pass before the screen is read.</summary>
        public static float SettleSeconds = 0.5f;

        // What the last command printed (a colour), shown above the screen until the next command.
        static string said;

        /// <summary>
        /// Finds an active object by its path from a scene root, e.g. "Canvas/Login/LogInButton". Each step reaches
        /// every active object of that name; "Name[N]" takes the Nth of them under its parent (from 1).
        /// </summary>
        public static GameObject Find(string path)
        {
            var found = new List<Transform> { null };
            foreach (string step in path.Split('/'))
            {
                var m = Regex.Match(step, @"^(.*?)(?:\[(\d+)\])?$");
                string name = m.Groups[1].Value;
                found = found.SelectMany(parent =>
                {
                    var named = Children(parent).Where(t => t.name == name);
                    return m.Groups[2].Success ? named.Skip(int.Parse(m.Groups[2].Value) - 1).Take(1) : named;
                }).ToList();
            }
            return found.FirstOrDefault()?.gameObject;
        }

        // The active children of a transform, or the active scene roots.
        static IEnumerable<Transform> Children(Transform parent) => parent == null
            ? UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Where(t => t.parent == null)
            : Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeInHierarchy);

        static GameObject Need(string path) => Find(path) ?? throw new ArgumentException("No active object at " + path);

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        // "X Y"
        static Vector2 Pair(string xy) { string[] p = xy.Split(' ', StringSplitOptions.RemoveEmptyEntries); return new Vector2(Number(p[0]), Number(p[1])); }

        /// <summary>Runs one command; returns false on quit.</summary>
        public static bool Run(string line)
        {
            said = null;
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            switch (w[0])
            {
                case "click":
                    var go = Need(w[1]);
                    var button = go.GetComponent<Button>();
                    if (button != null) { if (button.IsActive() && button.IsInteractable()) button.onClick.Invoke(); }
                    else if (go.GetComponent<Toggle>() is Toggle t) t.isOn = !t.isOn;
                    break;
                case "type":
                    var field = Need(w[1]).GetComponent<TMP_InputField>();
                    string text = w.Length > 2 ? w[2] : "";
                    field.text = text;
                    field.onEndEdit.Invoke(text);
                    break;
                case "choose":
                    var chosen = Need(w[1]);
                    if (chosen.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) dropdown.value = int.Parse(w[2]);
                    else chosen.GetComponent<Dropdown>().value = int.Parse(w[2]);
                    break;
                case "toggle": var toggle = Need(w[1]).GetComponent<Toggle>(); toggle.isOn = !toggle.isOn; break;
                case "slide": Need(w[1]).GetComponent<Slider>().value = Number(w[2]); break;
                case "key": UnityEngine.Input.Press(Enum.Parse<KeyCode>(w[1], true)); break;
                case "hold":
                    var key = Enum.Parse<KeyCode>(w[1], true);
                    UnityEngine.Input.Hold(key, true);
                    Engine.Run(Number(w[2]));
                    UnityEngine.Input.Hold(key, false);
                    break;
                case "mouse":
                    if (w[1] == "move") UnityEngine.Input.MoveMouse(Pair(w[2]));
                    else if (w[1] == "scroll") UnityEngine.Input.Scroll(new Vector2(0, Number(w[2])));
                    else (w[1] == "right" ? Mouse.current.rightButton : Mouse.current.leftButton).Press();
                    break;
                case "look": Look(Need(w[1]).transform.position); break;
                case "stick":
                    Need(w[1]).GetComponent<VirtualStick>().Drag(Pair(w[2]));
                    break;
                case "vr": Vr(w[1], w[2].Split(' ', 2)); break;
                case "color":
                    var graphic = Need(w[1]).GetComponent<Graphic>();
                    said = w[1] + ": " + graphic.color + (graphic.GetComponent<Selectable>() is Selectable s
                        ? $" (normal {s.colors.normalColor}, highlighted {s.colors.highlightedColor}, pressed {s.colors.pressedColor})" : "");
                    break;
                case "wait": Engine.Run(Number(w[1])); return true;
                case "screen": return true;
                case "quit":
                    // The game's quit handlers may hold the quit back to leave its lobby first.
                    Application.Quit();
                    Engine.RunUntil(() => Application.HasQuit);
                    return false;
                default: throw new ArgumentException("Unknown command " + w[0]);
            }
            Engine.Run(SettleSeconds);
            return true;
        }

        // Turns the view towards a point: the mouse turns the no-VR player's view, else the camera (the headset) turns.
        static void Look(Vector3 target)
        {
            var cam = Camera.main ?? throw new InvalidOperationException("No main camera");
            var fps = UnityEngine.Object.FindAnyObjectByType<FirstPersonLook>();
            if (fps == null || !fps.isActiveAndEnabled || !cam.transform.IsChildOf(fps.transform)) { cam.transform.LookAt(target); return; }
            // The view's yaw is read off its right side, which tilting leaves level.
            Vector3 to = target - cam.transform.position, right = cam.transform.rotation * Vector3.right;
            float yaw = Mathf.DeltaAngle(Yaw(right) - 90, Yaw(to)), pitch = Pitch(to) - Pitch(cam.transform.forward);
            UnityEngine.Input.MoveMouse(new Vector2(yaw / fps.sensitivity, pitch / fps.sensitivity));
            Engine.Step();
        }
        static float Yaw(Vector3 d) => MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg;
        static float Pitch(Vector3 d) => MathF.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg;

        // A VR hand: "stick X Y", "grip on|off", "trigger", "touch PATH" (the hand onto an object), "point PATH|none".
        static void Vr(string hand, string[] a)
        {
            var side = hand == "left" ? HVRHandSide.Left : HVRHandSide.Right;
            var inputs = UnityEngine.Object.FindAnyObjectByType<TORVAVOPlayerInputs>() ?? throw new InvalidOperationException("No VR player");
            var controller = HVRInputManager.Instance.GetController(side);
            HVRUIPointer pointer = side == HVRHandSide.Left ? inputs.UiPointerLeft : inputs.UiPointerRight;
            switch (a[0])
            {
                case "stick": controller.JoystickAxis = Pair(a[1]); break;
                case "grip": controller.GripButtonState.Active = a[1] == "on"; break;
                case "trigger": (side == HVRHandSide.Left ? XRController.leftHand : XRController.rightHand).triggerPressed.Press(); break;
                case "touch": pointer.transform.parent.position = Need(a[1]).transform.position; break;
                case "point":
                    var target = a[1] == "none" ? null : Need(a[1]);
                    if (target) pointer.transform.LookAt(target.transform.position);
                    pointer.CurrentUIElement = target && target.GetComponent<Graphic>() ? target : null;
                    break;
                default: throw new ArgumentException("Unknown VR action " + a[0]);
            }
        }

        /// <summary>
        /// What the screen shows: every active text with its path, the open pop-up, the voice chat, and what a VR
        /// player sees of the controls.
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            if (said != null) sb.AppendLine(said);
            foreach (var g in UnityEngine.Object.FindObjectsByType<Graphic>(FindObjectsSortMode.None))
            {
                string text = g is TMP_Text tmp ? tmp.text : (g as Text)?.text;
                // Texts under a faded-out canvas group are not seen.
                if (g.isActiveAndEnabled && !string.IsNullOrEmpty(text) && !g.GetComponentsInParent<CanvasGroup>().Any(c => c.alpha <= 0f))
                    sb.AppendLine(Path(g.transform) + ": " + text);
            }
            var popUp = UnityEngine.Object.FindObjectsByType<PopUpPanel>(FindObjectsSortMode.None).FirstOrDefault();
            sb.AppendLine("Pop-up: " + (popUp != null ? popUp.GetType().Name.Replace("Controller", "") + " " + popUp.messageText.text : "none"));
            var voice = BelleliaService.Instance;
            sb.AppendLine("Voice: " + (voice.IsLoggedIn ? "logged in, channels " + string.Join(", ", voice.ActiveChannels.Keys) : "logged out")
                + ", microphone " + (voice.IsInputDeviceMuted ? "muted" : "on") + ", speakers " + (voice.IsOutputDeviceMuted ? "muted" : "on"));
            var inputs = UnityEngine.Object.FindAnyObjectByType<TORVAVOPlayerInputs>();
            if (inputs != null && inputs.isActiveAndEnabled)
                sb.AppendLine("VR: teleport " + (inputs.IsTeleportActivated ? "aiming" : "off") + ", turning " + (inputs.TurnAxis == Vector2.zero ? "no" : inputs.TurnAxis.ToString())
                    + ", left pointer " + Pointed(inputs.UiPointerLeft) + ", right pointer " + Pointed(inputs.UiPointerRight));
            return sb.ToString();
        }

        static string Pointed(HVRUIPointer p) => !p.CurrentUIElement ? "on nothing"
            : "on " + Path(p.CurrentUIElement.transform) + (p.PointerEventData.scrollDelta == Vector2.zero ? "" : " scrolling " + p.PointerEventData.scrollDelta);

        // The path from the scene root, each name with its index where active siblings share it.
        static string Path(Transform t)
        {
            var same = Children(t.parent).Where(s => s.name == t.name).ToList();
            string step = same.Count > 1 ? $"{t.name}[{same.IndexOf(t) + 1}]" : t.name;
            return t.parent == null ? step : Path(t.parent) + "/" + step;
        }
    }
}
