// Stand-in for the Unity engine (UnityEngine): asset placeholders (Sprite, Texture, Material, AudioClip), Camera, Canvas, Animator, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { internal Texture() { } }
    public sealed class Texture2D : Texture { internal Texture2D() { } }
    public sealed class AudioClip : Object { internal AudioClip() { } }

    public sealed class Sprite : Object
    {
        [NonSerialized] Texture2D tex;
        internal Sprite() { }
        /// <summary>
        /// The texture is a new, empty Texture2D named after the sprite and made on first use,
        /// unlike Unity, which returns the texture the sprite was cut from.
        /// </summary>
        public Texture2D texture => tex ??= new Texture2D { name = name };
        /// <summary>
        /// Every sprite reports the same 100 by 100 rectangle at the origin, unlike Unity, which
        /// gives the sprite's own area in its texture.
        /// </summary>
        public Rect rect => new Rect(0f, 0f, 100f, 100f);
    }

    public sealed class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Material() { }
        /// <summary>Nothing is drawn here, so it keeps no textures.</summary>
        public void SetTexture(string name, Texture value) { }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public sealed class Camera : Behaviour { }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public struct AnimatorStateInfo { }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Plays host-declared states: each has a length, a next state and animation events (method names sent to the
    // GameObject's MonoBehaviours at set times). Enabling it (on an active object) enters the first state.
    public sealed class Animator : Behaviour
    {
        [Serializable]
        class State
        {
            public string name, next;
            public float length;
            public AnimationEvent[] events;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        List<State> states = new List<State>();
        [NonSerialized] State current;
        [NonSerialized] float stateTime;
        [NonSerialized] HashSet<AnimationEvent> fired = new HashSet<AnimationEvent>();

        public void AddState(string name, float length, string nextState, params AnimationEvent[] events)
            => states.Add(new State { name = name, length = length, next = nextState, events = events });

        public void AddBehaviour(string state, StateMachineBehaviour behaviour) => states.Find(s => s.name == state).behaviours.Add(behaviour);

        /// <summary>No state here reads parameters, so it keeps none.</summary>
        public void SetBool(string name, bool value) { }

        internal override void DoEnable() { if (states.Count > 0) Enter(states[0]); }
        internal override void DoDisable() => current = null;

        void Enter(State s)
        {
            current = s;
            stateTime = 0f;
            fired.Clear();
            foreach (var b in s.behaviours)
                try { b.OnStateEnter(this, default, 0); } catch (Exception e) { Debug.LogException(e); }
        }

        internal override void DoUpdate()
        {
            var s = current;
            if (s is null) return;
            stateTime += Time.deltaTime;
            foreach (var e in s.events ?? Array.Empty<AnimationEvent>())
            {
                if (e.time > stateTime + 1e-5f || !fired.Add(e)) continue;
                Send(e);
                if (current != s || !enabledState) return;
            }
            // A state never loops. After its length it stays put unless next names a state, so its
            // events fire once per entry, while Unity fires a looping clip's events again on each
            // loop.
            if (s.length > 0f && stateTime >= s.length - 1e-5f && s.next != null)
            {
                var next = states.Find(x => x.name == s.next);
                if (next != null) Enter(next);
            }
        }

        void Send(AnimationEvent e)
        {
            foreach (var c in gameObject.components.ToArray())
            {
                if (c is not MonoBehaviour mb || c.destroyed) continue;
                var m = MonoBehaviour.FindMethod(mb.GetType(), e.functionName, true);
                // A name that no script defines is passed over silently, whereas Unity logs that
                // the event has no receiver.
                if (m is null) continue;
                var ps = m.GetParameters();
                // No event here carries a parameter: a one-parameter method gets the event itself or a default.
                EngineHost.Invoke(m, mb, ps.Length == 1 ? new object[] { ps[0].ParameterType == typeof(AnimationEvent) ? e : null } : null);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
