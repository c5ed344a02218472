// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Transform and RectTransform (a real hierarchy).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Every GameObject has a Transform as its first component. UI objects use a RectTransform instead:
    // AddComponent<RectTransform>() (or adding a component that requires one, e.g. any UIBehaviour or Canvas)
    // swaps the Transform for a RectTransform, and new GameObject(name, typeof(RectTransform)) starts with one.
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;   // prefab asset: no scene, no lifecycle calls
        internal bool live;      // built and awake-able (false while a scene/prefab/clone is still being built)
        internal SceneData scene; // meaningful on roots

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var tr = rect ? new RectTransform() : new Transform();
            tr.gameObject = this;
            this.components.Add(tr);
            if (EngineHost.assetMode) { isAsset = true; return; }
            scene = EngineHost.CurrentScene;
            EngineHost.objects.Add(this);
            if (EngineHost.session != null) EngineHost.session.Add(this);
            else live = true;
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineHost.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform) || typeof(UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) UseRectTransform();
            if (type == typeof(RectTransform)) return transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) is null) AddComponent(req.m_Type0);
            var c = (Component)Cloner.NewInstance(type);
            Attach(c);
            if (live && activeInHierarchy && c is Behaviour b) EngineHost.AwakeAndEnable(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && c is Behaviour b) EngineHost.behaviours.Add(b);
        }

        void UseRectTransform()
        {
            var old = transform;
            if (old is RectTransform) return;
            var rt = new RectTransform { gameObject = this, parentT = old.parentT, children = old.children };
            rt.localPosition = old.localPosition; rt.localScale = old.localScale; rt.localEulerAngles = old.localEulerAngles;
            if (old.parentT is not null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (var ch in rt.children) ch.parentT = rt;
            components[0] = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // The object itself is always searched; its children only while active (unless includeInactive).
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var ch in transform.children)
            {
                if (!includeInactive && !ch.gameObject.activeInHierarchy) continue;
                t = ch.gameObject.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            foreach (var c in components) if (c is T t) list.Add(t);
            foreach (var ch in transform.children)
                if (includeInactive || ch.gameObject.activeInHierarchy) ch.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// Every ancestor is searched whether it is active or not; Unity's
        /// GetComponentInParent&lt;T&gt;() skips inactive objects unless includeInactive is passed,
        /// and this stub has no such parameter.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var tr = transform; tr is not null; tr = tr.parent)
            {
                var t = tr.gameObject.GetComponent<T>();
                if (t != null) return t;
            }
            return default;
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    // Positions compose by addition only: position = parent.position + localPosition (rotation and scale ignored).
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition;
        Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        Vector3 m_LocalEuler;

        internal Transform() { }

        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        /// <summary>
        /// localEulerAngles is internal in this stub, while Unity exposes it publicly.
        /// </summary>
        internal Vector3 localEulerAngles { get => m_LocalEuler; set => m_LocalEuler = value; }
        public Vector3 position
        {
            get => parentT is null ? m_LocalPosition : parentT.position + m_LocalPosition;
            set => m_LocalPosition = parentT is null ? value : value - parentT.position;
        }
        public Vector3 eulerAngles
        {
            get => parentT is null ? m_LocalEuler : parentT.eulerAngles + m_LocalEuler;
            set => m_LocalEuler = parentT is null ? value : value - parentT.eulerAngles;
        }

        public void SetParent(Transform p) => SetParentCore(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => SetParentCore(p, worldPositionStays);

        internal void SetParentCore(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var world = position;
            var euler = eulerAngles;
            var oldScene = RootScene;
            parentT?.children.Remove(this);
            parentT = p;
            if (p is not null) p.children.Add(this);
            else go.scene = oldScene;
            if (worldPositionStays) { position = world; eulerAngles = euler; }
            EngineHost.ActivityChanged(go, was);
        }

        internal SceneData RootScene
        {
            get { var t = this; while (t.parentT is not null) t = t.parentT; return t.gameObject.scene; }
        }

        public void DetachChildren()
        {
            foreach (var ch in children.ToArray()) ch.SetParentCore(null, true);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var next = t.children.Find(c => c.gameObject.name == part);
                if (next is null) return null;
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        // The anchored position is the local position's x and y (anchors are not resolved against the parent).
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// The rect comes from sizeDelta and pivot alone: with pivot (0.5, 0.5) and size 100×100 it
        /// is (-50, -50, 100, 100). Unity also adds the span between the anchors in the parent's
        /// rect, so stretched anchors give a different rect there.
        /// </summary>
        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
    }
}
