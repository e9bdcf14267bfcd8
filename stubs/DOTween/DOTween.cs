// Stand-in for DOTween (DG.Tweening, Demigiant's tweening library; not available here): a small
// working replacement. Tweens run on the host's frames: a hidden MonoBehaviour advances every live
// tween by Time.deltaTime in its Update. Holds what the game calls: DOTween.To, IsTweening, the
// Transform shortcuts, SetDelay/SetEase/SetLoops/OnComplete and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // The order is DOTween's: scripts pass an ease as its int value (MotionArgs.ease).
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear, CatmullRom }

    public enum RotateMode { Fast, LocalAxisAdd }

    /// <summary>A running tween: timing, ease, loops and the completion callback.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;       // DOTween's default ease
        internal AnimationCurve curve;
        internal TweenCallback onComplete;

        internal bool killed;
        bool started;
        float delayElapsed;
        float elapsed;

        // Reads the start value(s) when the tween begins (after its delay).
        internal abstract void Begin();
        // Applies the eased position (0 = start, 1 = end; may overshoot for Back/Elastic).
        internal abstract void Apply(float eased);

        internal void Step(float dt)
        {
            if (killed) return;
            if (TargetDestroyed()) { killed = true; return; }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!started) { started = true; Begin(); }
            elapsed += dt;

            if (duration <= 0f)
            {
                Finish();
                return;
            }
            int loop = (int)(elapsed / duration);
            if (loops >= 0 && loop >= loops)
            {
                Finish();
                return;
            }
            float p = (elapsed - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) p = 1f - p;
            Apply(Evaluate(p));
        }

        // Puts the tween at its final state and fires OnComplete.
        internal void Finish()
        {
            if (killed) return;
            if (!started) { started = true; Begin(); }
            bool backAtStart = loopType == LoopType.Yoyo && loops > 0 && (loops & 1) == 0;
            Apply(Evaluate(backAtStart ? 0f : 1f));
            killed = true;
            if (onComplete != null) onComplete();
        }

        bool TargetDestroyed()
        {
            // A Unity object that was destroyed compares equal to null while the reference is kept.
            var obj = target as UnityEngine.Object;
            return !ReferenceEquals(obj, null) && obj == null;
        }

        float Evaluate(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            return Easing.Evaluate(ease, t);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tween between two values of one type, through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T> end;       // end value from the start value (relative modes)
        T from, to;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, Func<T, T> end, Func<T, T, float, T> lerp, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.lerp = lerp;
            this.duration = duration;
        }

        internal override void Begin()
        {
            from = getter();
            to = end(from);
        }

        internal override void Apply(float eased)
        {
            setter(lerp(from, to, eased));
        }
    }

    /// <summary>Keeps the live tweens and advances them from a hidden MonoBehaviour.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                // Made again if the host destroyed it (for example on a scene reset).
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                // As DOTween's safe mode: a tween whose getter, setter or callback throws is killed
                // with a warning, and the others go on.
                try { t.Step(dt); }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogWarning("DOTween: a tween threw and was killed: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear()
        {
            tweens.Clear();
        }

        internal static List<Tween> ByTarget(object target)
        {
            return tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        // The host destroyed it (a reset of everything): the tweens of that world go with it.
        void OnDestroy()
        {
            TweenManager.Clear();
        }
    }

    public class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(null, () => getter(), v => setter(v), s => endValue,
                (a, b, t) => a + (b - a) * t, duration));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Color>(null, () => getter(), v => setter(v), s => endValue,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                duration));
        }

        /// <summary>True while a tween with this target is alive (waiting on its delay or running).</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return TweenManager.ByTarget(targetOrId).Count > 0;
        }

        internal static int Kill(object target, bool complete)
        {
            var list = TweenManager.ByTarget(target);
            foreach (var t in list)
            {
                if (complete) t.Finish();
                else t.killed = true;
            }
            return list.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        /// <summary>The curve maps elapsed time (0..1) to progress (0..1).</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        /// <summary>-1 loops forever. Yoyo plays every second loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }
}
