// Stand-in for DOTween's DOTween, shortcut and settings extensions: the tweens and chained settings the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, LerpFloat, null);

        // Int tweens round to the nearest int, like DOTween's IntPlugin.
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, v => v,
                (s, e, t) => (int)System.Math.Round(s + (e - s) * (double)t), null);

        internal static float LerpFloat(float s, float e, float t) => s + (e - s) * t;

        // Tweens only the alpha; the colour's other channels stay as they are at each step.
        internal static TweenerCore<Color, Color, ColorOptions> Fade(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration, Object target)
        {
            var end = getter();
            end.a = endValue;
            return new TweenerCore<Color, Color, ColorOptions>(getter, setter, end, duration, c => c,
                (s, e, t) => { var c = getter(); c.a = LerpFloat(s.a, e.a, t); return c; }, target);
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => new TweenerCore<float, float, FloatOptions>(() => target.alpha, x => target.alpha = x, endValue, duration,
                v => v, DOTween.LerpFloat, target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
            => DOTween.Fade(() => target.color, c => target.color = c, endValue, duration, target);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
            => DOTween.Fade(() => target.color, c => target.color = c, endValue, duration, target);
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localScale, v => target.localScale = v, endValue, duration,
                v => v, (s, e, t) => new Vector3(DOTween.LerpFloat(s.x, e.x, t), DOTween.LerpFloat(s.y, e.y, t), DOTween.LerpFloat(s.z, e.z, t)), target);

        // Tweens only localPosition.x; y and z stay as they are at each step.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localPosition, v => target.localPosition = v,
                new Vector3(endValue, 0f, 0f), duration, v => v,
                (s, e, t) =>
                {
                    var p = target.localPosition;
                    p.x = DOTween.LerpFloat(s.x, e.x, t);
                    if (snapping) p.x = Mathf.Round(p.x);
                    return p;
                }, target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to the end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete();
            t.active = false;
        }

        /// <summary>A yield instruction (a coroutine on the runner) that ends when the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
            => DOTweenComponent.Instance.StartCoroutine(DOTweenComponent.WaitForCompletion(t));
    }
}
