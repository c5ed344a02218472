// Replacement for DOTween (DG.Tweening): DOTween and the frame update that plays all tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        ErrorsOnly
    }

    /// <summary>
    /// Keeps the playing tweens and moves them on by Time.deltaTime in each engine frame
    /// (through EngineHost.FrameCallbacks).
    /// </summary>
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static readonly Action update = Update;

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            Hook();
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweens.Make(new TweenerCore<Vector3, Vector3, VectorOptions>(), getter, setter, endValue, duration, null, Tweens.Lerp, Tweens.Add);
        }

        /// <summary>Kills every tween without completing it; returns how many.</summary>
        public static int KillAll()
        {
            int count = 0;
            foreach (Tween t in active)
            {
                if (!t.killed)
                {
                    t.killed = true;
                    count++;
                }
            }
            active.Clear();
            return count;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            Hook();
            active.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        internal static List<Tween> Active
        {
            get { return active; }
        }

        // Registered again if the host's list was cleared (EngineHost.Reset).
        static void Hook()
        {
            if (!EngineHost.FrameCallbacks.Contains(update))
            {
                EngineHost.FrameCallbacks.Add(update);
            }
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            // Tweens made during this update (e.g. in OnComplete) start playing in the next frame.
            foreach (Tween t in active.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                // A tween whose target was destroyed stops silently.
                if (t.TargetDestroyed)
                {
                    t.killed = true;
                    continue;
                }
                bool done;
                try
                {
                    done = t.Advance(dt);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose getter or setter fails is killed instead of stopping the frame.
                    Debug.LogWarning("DOTween: a tween was killed: " + e.Message);
                    t.killed = true;
                    continue;
                }
                if (done)
                {
                    t.killed = true;
                    if (t.onComplete != null)
                    {
                        t.onComplete();
                    }
                }
            }
            active.RemoveAll(t => t.killed);
        }
    }
}
