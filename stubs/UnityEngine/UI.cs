// Stand-in for the Unity engine (UnityEngine.UI): Graphic, Image, Selectable, Button, Slider, Toggle, ScrollRect, GridLayoutGroup, CanvasScaler, VertexHelper — state only, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        // Like Unity's canvas update: graphics whose vertices changed get OnPopulateMesh once, late in the frame.
        static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
        static readonly VertexHelper s_VertexHelper = new VertexHelper();
        static readonly Action s_Rebuild = RebuildDirty;

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            set { if (!m_Color.Equals(value)) { m_Color = value; SetVerticesDirty(); } }
        }

        static Material s_DefaultMaterial;
        /// <summary>Like Unity, a shared default material while none is set.</summary>
        public virtual Material material
        {
            get => m_Material != null ? m_Material : s_DefaultMaterial ??= new Material { name = "Default UI Material" };
            set => m_Material = value;
        }
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>Whether the graphic takes pointer events (see EngineHost.Blocker).</summary>
        public bool raycastTarget { get; set; } = true;

        /// <summary>No pixel-perfect canvas here, so the point stays as it is.</summary>
        public Vector2 PixelAdjustPoint(Vector2 point) => point;

        public virtual void SetVerticesDirty()
        {
            s_Dirty.Add(this);
            if (!EngineHost.FrameCallbacks.Contains(s_Rebuild)) EngineHost.FrameCallbacks.Add(s_Rebuild);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }

        /// <summary>Nothing is drawn here, so a plain graphic emits nothing.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { }

        static void RebuildDirty()
        {
            if (s_Dirty.Count == 0) return;
            var dirty = new List<Graphic>(s_Dirty);
            s_Dirty.Clear();
            foreach (var g in dirty)
            {
                if (g == null || !g.isActiveAndEnabled) continue;
                try { g.OnPopulateMesh(s_VertexHelper); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set { if (m_Sprite != value) { m_Sprite = value; SetVerticesDirty(); } }
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null) return;
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>Clamped to 0..1 (Unity's default range); a change runs the onValueChanged listeners.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change runs the onValueChanged listeners.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        const float DecelerationRate = 0.135f; // Unity's default
        Vector2 m_Velocity;
        bool m_Dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            m_Velocity = Vector2.zero;
        }

        /// <summary>Moves the content by the pointer delta. Each drag event counts as one frame of motion for the velocity (smoothed as
        /// Unity does): one drag of d gives a velocity of 10·d per second, so after release the content coasts about 5·d further.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || m_Content == null) return;
            var delta = eventData.delta;
            if (!m_Horizontal) delta.x = 0f;
            if (!m_Vertical) delta.y = 0f;
            m_Content.anchoredPosition += delta;
            var dt = Time.deltaTime;
            if (dt > 0f) m_Velocity = Vector2.Lerp(m_Velocity, delta / dt, dt * 10f);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;

        /// <summary>After release the content coasts, slowing by DecelerationRate per second. On an axis where the content is
        /// larger than the view (viewport, else this rect), it is then kept covering the view, like Unity's elastic movement at rest.</summary>
        protected virtual void LateUpdate()
        {
            if (m_Content == null || m_Dragging) return;
            var dt = Time.deltaTime;
            var v = m_Velocity * Mathf.Pow(DecelerationRate, dt);
            if (Math.Abs(v.x) < 1f) v.x = 0f;
            if (Math.Abs(v.y) < 1f) v.y = 0f;
            var move = v * dt;
            var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            if (view != null)
            {
                Rect c = m_Content.rect, r = view.rect;
                Vector2 cPos = m_Content.position, rPos = view.position;
                // How far the content may still move so that its edges stay outside the view's edges.
                var toMin = rPos + r.position - (cPos + c.position + move);
                var toMax = rPos + r.position + r.size - (cPos + c.position + c.size + move);
                if (c.width > r.width) move.x += Keep(toMax.x, toMin.x, ref v.x);
                if (c.height > r.height) move.y += Keep(toMax.y, toMin.y, ref v.y);
            }
            m_Velocity = v;
            if (move != Vector2.zero) m_Content.anchoredPosition += move;
        }

        // The correction that brings 0 into [low, high]; stops the motion on that axis when one is needed.
        static float Keep(float low, float high, ref float speed)
        {
            if (low <= 0f && high >= 0f) return 0f;
            speed = 0f;
            return low > 0f ? low : high;
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight }

        [SerializeField] ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] float m_MatchWidthOrHeight;
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }

    /// <summary>Takes the quads a graphic emits; nothing here draws them, so it keeps none.</summary>
    public class VertexHelper
    {
        public void Clear() { }
        public void AddUIVertexQuad(UIVertex[] verts) { }
    }
}
