// Replacement for DOTween (DG.Tweening.Core, DG.Tweening.Plugins.Options): getter/setter delegates and TweenerCore.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The type DOTween.To returns; it plays like any Tweener.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}
