// Replacement for DOTween (DG.Tweening): TweenSettingsExtensions and TweenExtensions (chained settings, Sequence building, Duration).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>The end value becomes an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        /// <summary>loops -1 plays without end.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.InsertAt(s.duration, t);
            return s;
        }

        /// <summary>Starts t together with the tween added last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.InsertAt(s.LastInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.InsertAt(atPosition, t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Length with all loops; infinite loops give Infinity.</summary>
        public static float Duration(this Tween t)
        {
            return (float)t.FullDuration;
        }
    }
}
