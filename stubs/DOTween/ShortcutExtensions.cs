// Replacement for DOTween (DG.Tweening): ShortcutExtensions (Transform, Material and Component shortcuts) and the value helpers behind all tweens.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween, these shortcuts take no snapping argument. DORotate takes no RotateMode and
    /// always turns the shortest way, as DOTween's default RotateMode.Fast does.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.position, x => target.position = x, endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; },
                endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; },
                endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.localPosition, x => target.localPosition = x, endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        /// <summary>Moves to endValue in numJumps parabolic hops jumpPower high.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(numJumps, 1);
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, f) =>
            {
                Vector3 v = Tweens.Lerp(a, b, f);
                float hop = f * jumps - MathF.Floor(f * jumps);
                v.y += jumpPower * 4f * hop * (1f - hop);
                return v;
            };
            Tweener jump = Tweens.Make(new Tweener(), () => target.position, x => target.position = x, endValue, duration, target, lerp, Tweens.Add);
            Sequence s = DOTween.Sequence();
            s.target = target;
            s.InsertAt(0, jump);
            return s;
        }

        /// <summary>Turns to the given euler angles the shortest way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, f) => new Vector3(
                a.x + Tweens.DeltaAngle(a.x, b.x) * f, a.y + Tweens.DeltaAngle(a.y, b.y) * f, a.z + Tweens.DeltaAngle(a.z, b.z) * f);
            return Tweens.Make(new Tweener(), () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, target, lerp, Tweens.Add);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; },
                endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        /// <summary>
        /// This stub does not check that the material has the property, unlike DOTween, which
        /// returns null for a missing property.
        /// </summary>
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.GetFloat(property), x => target.SetFloat(property, x),
                endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        /// <summary>Kills the playing tweens made on this component; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            // Unlike DOTween's DOKill, there is no complete flag, so tweens are only stopped and
            // never jumped to their end.
            int count = 0;
            foreach (Tween t in DOTween.Active.ToArray())
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.killed = true;
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>Builds value tweens from a getter, a setter and a linear interpolation.</summary>
    internal static class Tweens
    {
        internal static T Make<T, TValue>(T t, DOGetter<TValue> getter, DOSetter<TValue> setter, TValue endValue, float duration, object target,
            Func<TValue, TValue, float, TValue> lerp, Func<TValue, TValue, TValue> add) where T : Tweener
        {
            TValue from = default(TValue);
            TValue to = default(TValue);
            t.duration = duration;
            t.target = target;
            t.startup = () =>
            {
                from = getter();
                to = t.isRelative ? add(from, endValue) : endValue;
            };
            t.setter = f => setter(lerp(from, to, f));
            return DOTween.Add(t);
        }

        internal static float Add(float a, float b)
        {
            return a + b;
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        internal static float Lerp(float a, float b, float f)
        {
            return a + (b - a) * f;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
        }

        /// <summary>Shortest signed turn from a to b in degrees (-180..180].</summary>
        internal static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d <= -180f)
            {
                d += 360f;
            }
            return d;
        }
    }
}
