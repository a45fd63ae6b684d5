// Stand-in for Unity's UnityEngine.UI graphics (the Unity UI package is not on this machine):
// Graphic with its colour, MaskableGraphic, Image, Text and GraphicRaycaster. Nothing is drawn;
// the raycaster tests the pointer against each graphic's RectTransform rectangle.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        public Canvas canvas => GetComponentInParent<Canvas>(true);
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    /// <summary>The legacy UI text (the caption of a legacy Dropdown).</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] bool m_IgnoreReversedGraphics = true;
        public bool ignoreReversedGraphics { get => m_IgnoreReversedGraphics; set => m_IgnoreReversedGraphics = value; }

        Canvas canvas => GetComponent<Canvas>();

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;

        /// <summary>
        /// Hits every active, raycast-target graphic under the canvas whose rectangle holds the pointer:
        /// in screen space by the pointer position, otherwise where the camera's ray for that position
        /// meets the graphic's plane. Later graphics in the hierarchy are drawn on top (higher depth).
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null || eventData == null) return;
            Camera cam = eventCamera;
            Ray? ray = cam != null ? cam.ScreenPointToRay(eventData.position) : (Ray?)null;
            var graphics = c.GetComponentsInChildren<Graphic>();
            var hits = new List<RaycastResult>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || !GroupsAllowRaycast(g.transform)) continue;
                Transform t = g.transform;
                Vector3 world;
                float distance = 0f;
                if (ray == null) world = new Vector3(eventData.position.x, eventData.position.y, t.position.z);
                else
                {
                    Vector3 normal = t.forward;
                    if (ignoreReversedGraphics && Vector3.Dot(cam.transform.forward, normal) <= 0f) continue;
                    float denom = Vector3.Dot(ray.Value.direction, normal);
                    if (Mathf.Abs(denom) < 1e-6f) continue;
                    distance = Vector3.Dot(t.position - ray.Value.origin, normal) / denom;
                    if (distance < 0f) continue;
                    world = ray.Value.GetPoint(distance);
                }
                Vector3 local = t.InverseTransformPoint(world);
                if (!g.rectTransform.rect.Contains(new Vector2(local.x, local.y))) continue;
                hits.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, distance = distance, depth = i,
                    sortingOrder = c.sortingOrder, worldPosition = world, worldNormal = -t.forward,
                    screenPosition = eventData.position,
                });
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (var h in hits)
            {
                var r = h; r.index = resultAppendList.Count;
                resultAppendList.Add(r);
            }
        }

        static bool GroupsAllowRaycast(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }
}
