// Stand-in for the Unity engine (UnityEngine): Behaviour, MonoBehaviour (messages by reflection, coroutines, Invoke) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool awoken, enabledState, started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var go = gameObject;
                if (go is null || !go.live || !awoken || !go.activeInHierarchy) return;
                if (value && !enabledState) { enabledState = true; DoEnable(); }
                else if (!value && enabledState) { enabledState = false; DoDisable(); }
            }
        }
        public bool isActiveAndEnabled => enabledState;

        internal virtual void DoAwake() { }
        internal virtual void DoEnable() { }
        internal virtual void DoStart() { }
        internal virtual void DoUpdate() { }
        internal virtual void DoLateUpdate() { }
        internal virtual void DoDisable() { }
        internal virtual void DoDestroy() { }
        internal virtual void DoGUI() { }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only these eight messages are ever looked up and sent; Unity also sends others, such as
        /// FixedUpdate, OnValidate and OnApplicationQuit, which this class never looks up.
        /// </summary>
        enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnGUI }
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        // Finds a method as Unity does: the most derived declaration, any access, no parameters by default.
        internal static MethodInfo FindMethod(Type type, string name, bool anyParams = false)
        {
            for (var t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (anyParams ? m.GetParameters().Length <= 1 : m.GetParameters().Length == 0)) return m;
            return null;
        }

        object Call(Msg msg)
        {
            var type = GetType();
            if (!messages.TryGetValue(type, out var ms))
            {
                ms = new MethodInfo[8];
                for (int i = 0; i < ms.Length; i++) ms[i] = FindMethod(type, ((Msg)i).ToString());
                messages[type] = ms;
            }
            var m = ms[(int)msg];
            return m is null ? null : EngineHost.Invoke(m, this, null);
        }

        internal override void DoAwake() => Call(Msg.Awake);
        internal override void DoEnable() => Call(Msg.OnEnable);
        internal override void DoStart() { if (Call(Msg.Start) is IEnumerator e) StartCoroutine(e); }
        internal override void DoUpdate() => Call(Msg.Update);
        internal override void DoLateUpdate() => Call(Msg.LateUpdate);
        internal override void DoDisable() => Call(Msg.OnDisable);
        internal override void DoDestroy() => Call(Msg.OnDestroy);
        internal override void DoGUI() => Call(Msg.OnGUI);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (gameObject.live && !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            co.stack.Add(routine);
            EngineHost.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in EngineHost.coroutines)
                if (co.owner == this && co.routine == routine) co.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add((this, methodName, Time.time + time, EngineHost.CurrentFrame));
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal double resumeAt;

        internal Coroutine() { }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || EngineHost.frameCount <= waitFrame) return false;
            return wait switch
            {
                WaitForSeconds _ => Time.time >= resumeAt - 1e-5,
                Coroutine c => c.done,
                AsyncOperation op => op.isDone,
                _ => true,
            };
        }

        // Runs the routine until its next yield (nested enumerators run inline, like Unity's nested coroutines).
        internal void Advance()
        {
            Step();
            if (!done) return;
            foreach (var co in EngineHost.coroutines.ToArray())
                if (co.wait == this && !co.done && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy)
                    co.Advance(); // a coroutine waiting on this one goes on at once
        }

        void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                var top = stack[stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!moved) { stack.RemoveAt(stack.Count - 1); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { stack.Add(inner); continue; }
                wait = y;
                waitFrame = EngineHost.CurrentFrame;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Only isDone is offered; Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public virtual bool isDone { get => done; internal set => done = value; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
}
