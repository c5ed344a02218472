// Stand-in for the Unity engine (UnityEngine): the frame loop and host API (EngineHost), Time, Screen, Input, Debug, GUILayout.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const float DeltaTime = 1f / 60f;

        public static List<Action> FrameCallbacks { get; } = new List<Action>();
        public static List<string> GuiLabels { get; } = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double at, int frame)> invokes = new List<(MonoBehaviour, string, double, int)>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<Action> pendingLoads = new List<Action>();
        static readonly List<Task> requests = new List<Task>();
        internal static int frameCount;
        internal static bool inFrame;   // scene loads wait for the end of the frame
        internal static bool stepping;  // inside Step(): waits started now end in a later frame
        internal static List<GameObject> session; // objects created while a scene or clone is being built
        internal static bool assetMode;            // objects created now are prefab assets
        internal static SceneData buildingScene;
        internal static int screenWidth = 1080, screenHeight = 1920;
        internal static Rect safeArea = new Rect(0, 0, 1080, 1920);

        internal static SceneData CurrentScene => buildingScene ?? SceneManager.activeScene;

        // Host code between steps counts as the start of the next frame.
        internal static int CurrentFrame => stepping ? frameCount : frameCount - 1;

        public static void Step()
        {
            inFrame = stepping = true;
            try
            {
                for (int pass = 0; pass < 10; pass++)
                {
                    bool any = false;
                    foreach (var b in behaviours.ToArray())
                        if (!b.destroyed && b.enabledState && !b.started) { b.started = true; any = true; b.DoStart(); }
                    if (!any) break;
                }
                foreach (var b in behaviours.ToArray())
                    if (!b.destroyed && b.started && b.enabledState) b.DoUpdate();
                RunCoroutines(false);
                foreach (var inv in invokes.ToArray())
                {
                    if (inv.at > Time.time + 1e-5 || inv.frame >= frameCount) continue;
                    invokes.Remove(inv);
                    if (inv.owner.destroyed) continue;
                    var m = MonoBehaviour.FindMethod(inv.owner.GetType(), inv.method);
                    if (m is null) Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                    else Invoke(m, inv.owner, null);
                }
                foreach (var b in behaviours.ToArray())
                    if (!b.destroyed && b.started && b.enabledState) b.DoLateUpdate();
                foreach (var cb in FrameCallbacks.ToArray())
                    try { cb(); } catch (Exception e) { Debug.LogException(e); }
                WaitForRequests();
                RunCoroutines(true);
                EndOfFrame();
            }
            finally { inFrame = stepping = false; }
            frameCount++;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / DeltaTime - 1e-3);
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.time + maxSeconds - 1e-5;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Step();
            }
            return true;
        }

        // Destroys every object without calling its scripts, and clears scenes, coroutines, time and loaded assets.
        public static void Reset()
        {
            foreach (var go in objects) MarkDestroyed(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); pendingLoads.Clear(); GuiLabels.Clear();
            lock (requests) requests.Clear();
            session = null; assetMode = false; buildingScene = null; inFrame = stepping = false;
            frameCount = 0;
            screenWidth = 1080; screenHeight = 1920; safeArea = new Rect(0, 0, 1080, 1920);
            SceneManager.ResetScenes();
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        public static List<GameObject> Roots
        {
            get
            {
                var list = new List<GameObject>();
                foreach (var go in objects)
                    if (!go.destroyed && go.transform.parent is null && go.scene != null && go.scene.loaded) list.Add(go);
                return list;
            }
        }

        // "Root/Child/Grandchild"; an active match is preferred over an inactive one with the same path.
        // "NAME#k" is the k-th active object of that name among its siblings, as PathOf writes it.
        public static GameObject Find(string path) =>
            FindIn(Roots.ConvertAll(r => r.transform), path.Split('/'), 0);

        static GameObject FindIn(List<Transform> candidates, string[] parts, int i)
        {
            int hash = parts[i].LastIndexOf('#');
            int nth = hash > 0 && int.TryParse(parts[i].Substring(hash + 1), out var k) ? k : 0;
            var name = nth > 0 ? parts[i].Substring(0, hash) : parts[i];
            GameObject any = null;
            foreach (var t in candidates)
            {
                if (t.gameObject.name != name) continue;
                if (nth > 0)
                {
                    if (t.gameObject.activeInHierarchy && --nth == 0) return FindBelow(t, parts, i + 1);
                    continue;
                }
                var found = FindBelow(t, parts, i + 1);
                if (found is not null && found.activeInHierarchy) return found;
                any ??= found;
            }
            return any;
        }

        static GameObject FindBelow(Transform t, string[] parts, int i) =>
            i == parts.Length ? t.gameObject : FindIn(t.children, parts, i);

        // The object's name, with "#k" when it is the k-th (k > 1) active object of that name among its siblings.
        public static string Segment(GameObject go)
        {
            var siblings = go.transform.parent is null ? Roots.ConvertAll(r => r.transform) : go.transform.parent.children;
            int k = 0;
            foreach (var s in siblings)
            {
                if (s.gameObject.name == go.name && s.gameObject.activeInHierarchy) k++;
                if (s == go.transform) break;
            }
            return k > 1 ? go.name + "#" + k : go.name;
        }

        public static string PathOf(GameObject go) =>
            go.transform.parent is null ? Segment(go) : PathOf(go.transform.parent.gameObject) + "/" + Segment(go);

        public static void SetScreen(int width, int height, Rect safeArea)
        {
            screenWidth = width; screenHeight = height; EngineHost.safeArea = safeArea;
        }

        public static void TrackRequest(Task task)
        {
            lock (requests) requests.Add(task);
        }

        // Calls OnGUI on active behaviours and returns what they passed to GUILayout.Label.
        public static List<string> CallOnGUI()
        {
            GuiLabels.Clear();
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.enabledState) b.DoGUI();
            return new List<string>(GuiLabels);
        }

        // Pointer events go to the first object from the target up through its parents that has the handler.
        // Returns that object, or null when nothing handled the event.
        public static GameObject PointerDown(GameObject target) =>
            Dispatch<IPointerDownHandler>(target, new PointerEventData(), (h, d) => h.OnPointerDown(d));
        public static GameObject PointerUp(GameObject target) =>
            Dispatch<IPointerUpHandler>(target, new PointerEventData(), (h, d) => h.OnPointerUp(d));
        /// <summary>
        /// The click goes to the handler at once. Unity's event system first needs a press and a
        /// release on the same object.
        /// </summary>
        public static GameObject PointerClick(GameObject target) =>
            Dispatch<IPointerClickHandler>(target, new PointerEventData(), (h, d) => h.OnPointerClick(d));

        /// <summary>
        /// The whole drag happens inside this call, with no frame in between and no drag threshold.
        /// Begin, one drag with the given delta, and end are all sent to the object holding
        /// IDragHandler.
        /// </summary>
        public static GameObject Drag(GameObject target, Vector2 delta)
        {
            var handler = Reachable(target) ? HandlerOf<IDragHandler>(target) : null;
            if (handler is null) return null;
            var data = new PointerEventData();
            Dispatch<IBeginDragHandler>(handler, data, (h, d) => h.OnBeginDrag(d), false);
            data.delta = delta;
            Dispatch<IDragHandler>(handler, data, (h, d) => h.OnDrag(d), false);
            data.delta = Vector2.zero;
            Dispatch<IEndDragHandler>(handler, data, (h, d) => h.OnEndDrag(d), false);
            return handler;
        }

        // An inactive object or a Blocker keeps pointer events from its objects.
        static bool Reachable(GameObject target) =>
            target is not null && !target.destroyed && target.activeInHierarchy && Blocker(target) is null;

        // As Unity's UI raycast: an active raycast-target Graphic that covers the screen (it and each parent up to its
        // canvas stretched over their parent, the safe-area panel counted as stretched) and is drawn above the target
        // takes the pointer: on a canvas with a higher sorting order, or later in the same canvas. Objects that are not
        // UI lie under every canvas, and camera canvases under overlay ones; the target's own parents and children
        // never block it.
        public static GameObject Blocker(GameObject target)
        {
            var targetCanvas = CanvasOf(target.transform);
            foreach (var b in behaviours)
            {
                if (b is not UI.Graphic g || b.destroyed || !g.raycastTarget || !g.isActiveAndEnabled) continue;
                // No pointer position is kept, so a graphic that covers only part of its canvas
                // never blocks here. Unity's raycast gives the pointer to any raycast target under
                // it.
                var canvas = CoveredCanvas(g.transform);
                if (canvas is null || IsAncestor(g.transform, target.transform) || IsAncestor(target.transform, g.transform)) continue;
                int layer = Layer(canvas), targetLayer = Layer(targetCanvas);
                if (layer > targetLayer || layer == targetLayer && (canvas.sortingOrder > targetCanvas.sortingOrder
                    || canvas == targetCanvas && DrawnLater(g.transform, target.transform))) return g.gameObject;
            }
            return null;
        }

        static int Layer(Canvas c) => c is null ? 0 : c.renderMode == RenderMode.ScreenSpaceOverlay ? 2 : 1;

        static Canvas CanvasOf(Transform t)
        {
            for (; t is not null; t = t.parent)
                if (t.gameObject.GetComponent<Canvas>() is Canvas c) return c;
            return null;
        }

        // The canvas of a graphic that covers it whole, else null.
        static Canvas CoveredCanvas(Transform t)
        {
            for (; t is not null; t = t.parent)
            {
                if (t.gameObject.GetComponent<Canvas>() is Canvas c) return c;
                // Only anchors are tested, so offsets are ignored. An object named SafeArea counts
                // as stretched whatever its anchors.
                if (t is not RectTransform r || t.gameObject.name != "SafeArea" && (r.anchorMin != Vector2.zero || r.anchorMax != Vector2.one)) return null;
            }
            return null;
        }

        static bool IsAncestor(Transform a, Transform t)
        {
            for (; t is not null; t = t.parent) if (t == a) return true;
            return false;
        }

        // Whether a comes after b in drawing order (depth first) below their common parent.
        static bool DrawnLater(Transform a, Transform b)
        {
            var pa = new List<Transform>(); var pb = new List<Transform>();
            for (; a is not null; a = a.parent) pa.Insert(0, a);
            for (; b is not null; b = b.parent) pb.Insert(0, b);
            int i = 0;
            while (pa[i] == pb[i]) i++;
            return pa[i].parent.children.IndexOf(pa[i]) > pa[i].parent.children.IndexOf(pb[i]);
        }

        static GameObject HandlerOf<T>(GameObject go)
        {
            for (var t = go.transform; t is not null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is T && (c is not Behaviour b || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static GameObject Dispatch<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call, bool bubble = true)
        {
            if (bubble && !Reachable(target)) return null;
            var handler = bubble ? HandlerOf<T>(target) : target;
            if (handler is null) return null;
            bool outer = inFrame;
            inFrame = true;
            try
            {
                foreach (var c in handler.components.ToArray())
                    if (c is T h && (c is not Behaviour b || b.isActiveAndEnabled))
                    {
                        try { call(h, data); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
            }
            finally { inFrame = outer; }
            return handler;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---- lifecycle ----

        internal static void EndSession(List<GameObject> created)
        {
            if (session != null) { session.AddRange(created); return; }
            var set = new HashSet<GameObject>(created);
            foreach (var go in created) go.live = true;
            foreach (var go in created)
            {
                var p = go.transform.parent;
                if (p is null || !set.Contains(p.gameObject)) Activate(go);
            }
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (!go.live || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void AwakeAndEnable(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; b.DoAwake(); }
            if (b.enabled && !b.enabledState && !b.destroyed && b.gameObject.activeInHierarchy) { b.enabledState = true; b.DoEnable(); }
        }

        static void Activate(GameObject go)
        {
            if (!go.live || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed) AwakeAndEnable(b);
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b)
                {
                    if (b.enabledState) { b.enabledState = false; b.DoDisable(); }
                    StopCoroutines(b);
                }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        static void StopCoroutines(Behaviour b)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.owner, b)) co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready(endOfFrame)) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void WaitForRequests()
        {
            // Each frame blocks until every tracked task ends or has waited 300 seconds, including
            // tasks added while waiting, and a task's exception is ignored; Unity never holds a
            // frame for a pending request.
            while (true)
            {
                Task[] ts;
                lock (requests) { ts = requests.ToArray(); requests.Clear(); }
                if (ts.Length == 0) return;
                foreach (var t in ts)
                    try { t.Wait(TimeSpan.FromSeconds(300)); } catch (Exception) { }
            }
        }

        static void EndOfFrame()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.FindAll(p => p.at <= Time.time + 1e-5);
                if (due.Count == 0 && pendingLoads.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.at <= Time.time + 1e-5);
                foreach (var p in due) DestroyNow(p.obj);
                var loads = pendingLoads.ToArray();
                pendingLoads.Clear();
                foreach (var load in loads) load();
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.live && go.activeInHierarchy) Deactivate(go);
                CallOnDestroy(go);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                MarkDestroyed(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enabledState) { b.enabledState = false; b.DoDisable(); }
                    StopCoroutines(b);
                    if (b.awoken) b.DoDestroy();
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.awoken && !b.destroyed) b.DoDestroy();
            foreach (var ch in go.transform.children.ToArray()) CallOnDestroy(ch.gameObject);
        }

        internal static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is Behaviour b) StopCoroutines(b);
            }
            foreach (var ch in go.transform.children) MarkDestroyed(ch.gameObject);
        }

        // Builds objects as Unity loads a scene: their Awake/OnEnable run once the whole build has finished.
        internal static void Build(SceneData scene, Action build)
        {
            var (outerSession, outerScene) = (session, buildingScene);
            var created = new List<GameObject>();
            session = created;
            buildingScene = scene;
            try { build(); }
            finally { session = outerSession; buildingScene = outerScene; }
            EndSession(created);
        }

        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            var (outerSession, outerAsset) = (session, assetMode);
            session = null;
            assetMode = true;
            try { return build(); }
            finally { session = outerSession; assetMode = outerAsset; }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always one sixtieth of a second, whatever real time passes, unlike Unity, where it
        /// measures the last frame.
        /// </summary>
        public static float deltaTime => EngineHost.DeltaTime;
        /// <summary>
        /// Time moves only by Step and equals the frame count over 60, so 30 steps give 0.5, and
        /// Reset sets it back to 0; Unity's time follows the clock.
        /// </summary>
        public static float time => (float)(EngineHost.frameCount / 60.0);
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1080 by 1920 until SetScreen changes them, unlike Unity, which
        /// reports the device's screen.
        /// </summary>
        public static int width => EngineHost.screenWidth;
        public static int height => EngineHost.screenHeight;
        public static Rect safeArea => EngineHost.safeArea;
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class Debug
    {
        /// <summary>
        /// These write one tagged line to standard output with no stack trace, unlike Unity, which
        /// writes to its console and log.
        /// </summary>
        public static void Log(object message) => Console.Out.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.Out.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Out.WriteLine("[Error] " + message);
        public static void LogException(Exception exception) => Console.Out.WriteLine("[Exception] " + exception);
    }

    public static class GUILayout
    {
        /// <summary>
        /// Only records the text for CallOnGUI to return; nothing is drawn or laid out as Unity
        /// would.
        /// </summary>
        public static void Label(string text) => EngineHost.GuiLabels.Add(text);
    }
}
