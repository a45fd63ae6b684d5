// Stand-in for UnityEngine's rendering components (the Unity engine is not on this machine):
// Renderer, MeshRenderer, LineRenderer, Material, Shader, Camera, Canvas, CanvasGroup, Animator.
// They keep their state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Material(Shader shader) { name = shader?.name ?? ""; }
        public Material(Material source) { name = source.name; foreach (var p in source.properties) properties[p.Key] = p.Value; }
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out var v) ? (Color)v : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        [NonSerialized] Material[] instances;
        public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set { sharedMaterials = new[] { value }; instances = null; } }
        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material((Shader)null) };
                if (instances == null || instances.Length != sharedMaterials.Length)
                {
                    instances = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    sharedMaterials = instances;
                }
                return instances[0];
            }
            set { sharedMaterials = new[] { value }; instances = sharedMaterials; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < Math.Min(positions.Length, points.Length); i++) points[i] = positions[i]; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        // The first enabled camera tagged MainCamera.
        public static Camera main => FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public enum RenderMode { WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The normalized time last played (read by tests: nothing is animated).
        public float PlayedTime { get; private set; }
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) => PlayedTime = normalizedTime;
    }
}
