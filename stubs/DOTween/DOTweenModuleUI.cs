// Replacement for DOTween's UI module (DG.Tweening.DOTweenModuleUI): fades and fill amount.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweens.Make(new Tweener(), () => target.color.a, a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); },
                endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOFade((Graphic)target, endValue, duration);
        }

        /// <summary>endValue is kept within 0..1.</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = endValue > 1f ? 1f : endValue < 0f ? 0f : endValue;
            return Tweens.Make(new Tweener(), () => target.fillAmount, x => target.fillAmount = x, endValue, duration, target, Tweens.Lerp, Tweens.Add);
        }
    }
}
