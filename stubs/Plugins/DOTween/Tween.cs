// Stand-in for DOTween's Tween/Tweener/TweenerCore: a value animated from its start to an end value over game time.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        /// <summary>False once the tween has completed or been killed.</summary>
        public bool active { get; internal set; } = true;
        public bool IsComplete() => _complete;
        private bool _complete;

        /// <summary>Reads the start value from the target (after the delay, as DOTween does).</summary>
        protected abstract void Startup();
        /// <summary>Sets the target to the value at eased progress t (0..1).</summary>
        protected abstract void Apply(float t);

        /// <summary>Advances by dt game seconds; false once the tween is over.</summary>
        internal bool Step(float dt)
        {
            if (!active) return false;
            if (hasTarget && target == null) { active = false; return false; } // target destroyed: killed silently
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) { started = true; Startup(); }
            float p = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            Apply(OutQuad(p));
            onUpdate?.Invoke();
            if (p >= 1f) { _complete = true; active = false; onComplete?.Invoke(); }
            return active;
        }

        internal void Complete()
        {
            if (!active) return;
            if (!started) { started = true; Startup(); }
            Apply(1f);
            onUpdate?.Invoke();
            _complete = true;
            active = false;
            onComplete?.Invoke();
        }

        // DOTween's default ease (Ease.OutQuad).
        private static float OutQuad(float p) => -p * (p - 2f);
    }

    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : DG.Tweening.Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        private readonly Func<T1, T2> _read;
        private readonly Func<T2, T2, float, T1> _lerp;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> read, Func<T2, T2, float, T1> lerp, UnityEngine.Object target)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            _read = read;
            _lerp = lerp;
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            DOTweenComponent.Add(this);
        }

        protected override void Startup() => startValue = _read(getter());
        protected override void Apply(float t) => setter(_lerp(startValue, endValue, t));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct NoOptions { }
    public struct ColorOptions { }
    public struct VectorOptions { }
}
