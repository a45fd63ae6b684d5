using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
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

        /// <summary>Finds an active object by its path from a scene root, e.g. "Canvas/Login/LogInButton".</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (var root in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Where(t => t.parent == null && t.name == parts[0]))
            {
                var t = parts.Length == 1 ? root : root.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        static GameObject Need(string path) => Find(path) ?? throw new ArgumentException("No active object at " + path);

        /// <summary>Runs one command; returns false on quit.</summary>
        public static bool Run(string line)
        {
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
                case "slide": Need(w[1]).GetComponent<Slider>().value = float.Parse(w[2], CultureInfo.InvariantCulture); break;
                case "key": UnityEngine.Input.Press(Enum.Parse<KeyCode>(w[1], true)); break;
                case "mouse": (w[1] == "right" ? Mouse.current.rightButton : Mouse.current.leftButton).Press(); break;
                case "look":
                    var cam = Camera.main ?? throw new InvalidOperationException("No main camera");
                    cam.transform.LookAt(Need(w[1]).transform.position);
                    break;
                case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); return true;
                case "screen": return true;
                case "quit": return false;
                default: throw new ArgumentException("Unknown command " + w[0]);
            }
            Engine.Run(SettleSeconds);
            return true;
        }

        /// <summary>What the screen shows: every active text with its path, and the open pop-up.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var g in UnityEngine.Object.FindObjectsByType<Graphic>(FindObjectsSortMode.None))
            {
                string text = g is TMP_Text tmp ? tmp.text : (g as Text)?.text;
                // Texts under a faded-out canvas group are not seen.
                if (g.isActiveAndEnabled && !string.IsNullOrEmpty(text) && !g.GetComponentsInParent<CanvasGroup>().Any(c => c.alpha <= 0f))
                    sb.AppendLine(Path(g.transform) + ": " + text);
            }
            var popUp = UnityEngine.Object.FindObjectsByType<PopUpPanel>(FindObjectsSortMode.None).FirstOrDefault();
            sb.AppendLine("Pop-up: " + (popUp != null ? popUp.GetType().Name.Replace("Controller", "") + " " + popUp.messageText.text : "none"));
            return sb.ToString();
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
