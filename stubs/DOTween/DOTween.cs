// Stand-in for DOTween (Demigiant, DG.Tweening): DOTween.To and the shortcut tweens move a value from where it is
// when the tween starts to the end value over the duration, on Unity's clock (Time.deltaTime), with delay, loops
// and easing, then call OnComplete. A "[DOTween]" object, kept across scene loads and made on the first tween,
// drives them each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The component on "[DOTween]" whose Update advances every live tween.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Advance(Time.deltaTime);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutSine,
        OutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent component;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(getter, setter, endValue, duration, (a, b, t) =>
                new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));
        }

        internal static Tweener Add(Tweener tween)
        {
            if (component == null)
            {
                // No driver yet, or it was destroyed (the engine was reset): the tweens it drove are dropped.
                tweens.Clear();
                GameObject gameObject = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                component = gameObject.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Advances the tweens alive at the start of the frame; those killed meanwhile are dropped.</summary>
        internal static void Advance(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Advance(deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        /// <summary>The ease curves: the share of the change reached at the share t of the time.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2 - 2 * t, 3) / 2f;
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                default:
                    return t;
            }
        }
    }

    public abstract class Tween
    {
        internal bool active = true;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        private readonly float duration;
        private bool started;
        private float delayElapsed;
        private float position;

        protected Tween(float duration)
        {
            this.duration = duration;
        }

        /// <summary>Reads the start value from the target.</summary>
        protected abstract void Begin();

        /// <summary>Sets the target to the value at the share t of the way from start to end.</summary>
        protected abstract void Apply(float t);

        internal void Advance(float deltaTime)
        {
            if (!started)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return;
                }
                deltaTime = delayElapsed - delay;
                if (!Start())
                {
                    return;
                }
            }
            position += deltaTime;
            int loop = duration > 0f ? (int)(position / duration) : 0;
            if (duration <= 0f || (loops > 0 && loop >= loops))
            {
                Finish();
                return;
            }
            float share = (position - loop * duration) / duration;
            if (!Set(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - share : share))
            {
                return;
            }
            Call(onUpdate);
        }

        /// <summary>Jumps to the end of the last loop and calls OnUpdate and OnComplete.</summary>
        internal void Complete()
        {
            if (!started && !Start())
            {
                return;
            }
            Finish();
        }

        private void Finish()
        {
            bool backAtStart = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0;
            if (!Set(backAtStart ? 0f : 1f))
            {
                return;
            }
            active = false;
            Call(onUpdate);
            Call(onComplete);
        }

        private bool Start()
        {
            started = true;
            try
            {
                Begin();
            }
            catch (Exception)
            {
                // As DOTween's safe mode: a tween whose target is gone is killed quietly.
                active = false;
                return false;
            }
            Call(onStart);
            return active;
        }

        private bool Set(float share)
        {
            try
            {
                Apply(DOTween.Evaluate(ease, share));
                return true;
            }
            catch (Exception)
            {
                active = false;
                return false;
            }
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float duration) : base(duration)
        {
        }
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        protected override void Begin()
        {
            startValue = getter();
        }

        protected override void Apply(float t)
        {
            setter(lerp(startValue, endValue, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Whether the tween is still alive: neither killed nor run to its end.</summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        /// <summary>Stops the tween; with complete it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete && t.loops > 0)
            {
                t.Complete();
            }
            t.active = false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Quaternion>(() => target.localRotation, x => target.localRotation = x,
                Quaternion.Euler(endValue), duration, Quaternion.Slerp));
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.horizontalNormalizedPosition,
                x => target.horizontalNormalizedPosition = snapping ? (float)Math.Round(x) : x, endValue, duration);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.verticalNormalizedPosition,
                x => target.verticalNormalizedPosition = snapping ? (float)Math.Round(x) : x, endValue, duration);
        }
    }
}
