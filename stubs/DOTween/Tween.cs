// Replacement for DOTween (DG.Tweening): Tween, Tweener and Sequence, played over the engine's simulated time.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// One tween or sequence. Start values are captured when it starts playing
    /// (for a nested tween: when its sequence reaches it). Tweeners ease with OutQuad, DOTween's default;
    /// a sequence's own timeline is linear.
    /// </summary>
    public abstract class Tween
    {
        const double Epsilon = 1e-6;

        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool started;
        internal float sequencedPosition;
        internal double sequencedTime = -1;

        double elapsed;
        int lastLoop = -1;

        internal double FullDuration
        {
            get { return loops < 0 ? double.PositiveInfinity : (double)duration * loops; }
        }

        internal bool TargetDestroyed
        {
            get { var obj = target as UnityEngine.Object; return obj is not null && obj == null; }
        }

        /// <summary>Captures start values.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at position p (0..duration) of one loop.</summary>
        internal abstract void Apply(double p);

        internal void StartIfNeeded()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        /// <summary>Moves a playing root tween on by dt seconds; true when it reached its end.</summary>
        internal bool Advance(float dt)
        {
            StartIfNeeded();
            elapsed += dt;
            return Goto(elapsed);
        }

        /// <summary>Shows the state at time t counted over all loops; true when t is at the end.</summary>
        internal bool Goto(double t)
        {
            bool end = duration <= 0 || t >= FullDuration - Epsilon;
            int loop;
            double p;
            if (end)
            {
                loop = Math.Max(loops, 1) - 1;
                p = duration;
            }
            else
            {
                loop = (int)(t / duration);
                p = t - (double)loop * duration;
            }
            if (lastLoop >= 0 && loop > lastLoop)
            {
                // The loop just left is shown at its end first, as a frame may cross a loop boundary.
                Apply(IsBackward(lastLoop) ? 0 : duration);
            }
            lastLoop = loop;
            Apply(IsBackward(loop) ? duration - p : p);
            return end;
        }

        bool IsBackward(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1;
        }
    }

    /// <summary>A tween of one value through a getter and a setter.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> setter;

        internal override void Startup()
        {
            startup();
        }

        internal override void Apply(double p)
        {
            // OutQuad: f(t) = t(2 - t).
            double t = duration > 0 ? p / duration : 1;
            setter((float)(t * (2 - t)));
        }
    }

    /// <summary>Tweens placed on a timeline, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        float lastInsertTime;
        double lastPosition;

        internal void InsertAt(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.sequencedPosition = atPosition;
            lastInsertTime = atPosition;
            duration = (float)Math.Max(duration, t.sequencedPosition + t.FullDuration);
            children.Add(t);
        }

        internal float LastInsertTime
        {
            get { return lastInsertTime; }
        }

        internal override void Startup()
        {
        }

        internal override void Apply(double p)
        {
            bool forward = p >= lastPosition;
            lastPosition = p;
            for (int i = 0; i < children.Count; i++)
            {
                // Going backward, later tweens are undone first.
                Tween child = children[forward ? i : children.Count - 1 - i];
                if (child.killed || child.TargetDestroyed || (!child.started && p < child.sequencedPosition))
                {
                    continue;
                }
                child.StartIfNeeded();
                double full = child.FullDuration;
                double local = Math.Clamp(p - child.sequencedPosition, 0, full);
                if (local == child.sequencedTime)
                {
                    continue;
                }
                bool wasAtEnd = child.sequencedTime >= full;
                child.sequencedTime = local;
                if (child.Goto(local) && forward && !wasAtEnd && child.onComplete != null)
                {
                    child.onComplete();
                }
            }
        }
    }
}
