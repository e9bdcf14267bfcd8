// Stand-in for DOTween's ShortcutExtensions (DG.Tweening, not available here): the Transform
// tweens the game starts (move, scale, rotate, path, shake) and DOKill. Each tween's target is the
// Transform, so DOKill and DOTween.IsTweening find it; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Shakes draw from a fixed seed, so runs stepped by the host repeat exactly.
        static readonly System.Random random = new System.Random(7);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, s => endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, s => endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, s => endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v,
                s => new Vector3(s.x, endValue, s.z), duration);
        }

        /// <summary>
        /// Fast turns each angle the short way to endValue. LocalAxisAdd adds endValue to the
        /// current local angles (whole turns count: 720 on z is two turns).
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
                return AddLocalAngles(target, endValue, duration);
            return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, s => ShortWay(s, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
                return AddLocalAngles(target, endValue, duration);
            return Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, s => ShortWay(s, endValue), duration);
        }

        /// <summary>
        /// Moves through the path's points, starting from the current local position, at an even
        /// speed along the line (Linear) or along a Catmull-Rom curve through the points.
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            Vector3[] samples = null;
            float[] lengths = null;
            Func<Vector3, Vector3, float, Vector3> at = (start, unused, t) =>
            {
                if (samples == null)
                {
                    var points = new List<Vector3> { start };
                    points.AddRange(path);
                    samples = Sample(points, pathType);
                    lengths = new float[samples.Length];
                    for (int i = 1; i < samples.Length; i++)
                        lengths[i] = lengths[i - 1] + Distance(samples[i - 1], samples[i]);
                }
                return AtLength(samples, lengths, t * lengths[lengths.Length - 1]);
            };
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localPosition,
                v => target.localPosition = v, s => s, at, duration));
        }

        /// <summary>
        /// Shakes the position around where it started: vibrato shakes per second, each turning
        /// by 180 degrees give or take randomness; with fadeOut the shakes weaken toward the end,
        /// which is back at the start position.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>Shakes the local rotation the same way as DOShakePosition.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>
        /// Stops the tweens of this target and returns how many there were. With complete, each
        /// first jumps to its end and runs its OnComplete.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, get, set, end, Lerp, duration));
        }

        static Tweener AddLocalAngles(Transform target, Vector3 amount, float duration)
        {
            return Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                s => new Vector3(s.x + amount.x, s.y + amount.y, s.z + amount.z), duration);
        }

        static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var offsets = new Vector3[n + 1];
            double angle = random.NextDouble() * 360;
            for (int i = 1; i < n; i++)
            {
                float fade = fadeOut ? 1f - (float)i / n : 1f;
                double rad = angle * Math.PI / 180;
                float side = (i & 1) == 1 ? 1f : -1f;
                float zAmount = (float)(0.5 + 0.5 * random.NextDouble());
                offsets[i] = new Vector3((float)Math.Cos(rad) * strength.x * fade, (float)Math.Sin(rad) * strength.y * fade,
                    side * zAmount * strength.z * fade);
                angle += 180 + (random.NextDouble() * 2 - 1) * randomness;
            }
            Func<Vector3, Vector3, float, Vector3> at = (start, unused, t) =>
            {
                float f = Math.Max(0f, Math.Min(1f, t)) * n;
                int i = Math.Min(n - 1, (int)f);
                Vector3 o = Lerp(offsets[i], offsets[i + 1], f - i);
                return new Vector3(start.x + o.x, start.y + o.y, start.z + o.z);
            };
            var tween = new ValueTweener<Vector3>(target, get, set, s => s, at, duration);
            tween.ease = Ease.Linear;
            return TweenManager.Add(tween);
        }

        static Vector3 ShortWay(Vector3 from, Vector3 to)
        {
            return new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        // The path as a polyline: the points themselves, or 10 steps per Catmull-Rom segment.
        static Vector3[] Sample(List<Vector3> p, PathType type)
        {
            if (type == PathType.Linear || p.Count < 3) return p.ToArray();
            const int steps = 10;
            var result = new List<Vector3> { p[0] };
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = p[Math.Max(0, i - 1)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(p.Count - 1, i + 2)];
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
                    Func<float, float, float, float, float> cr = (a, b, c, d) =>
                        0.5f * (2 * b + (-a + c) * t + (2 * a - 5 * b + 4 * c - d) * t2 + (-a + 3 * b - 3 * c + d) * t3);
                    result.Add(new Vector3(cr(p0.x, p1.x, p2.x, p3.x), cr(p0.y, p1.y, p2.y, p3.y), cr(p0.z, p1.z, p2.z, p3.z)));
                }
            }
            return result.ToArray();
        }

        static Vector3 AtLength(Vector3[] samples, float[] lengths, float length)
        {
            int last = samples.Length - 1;
            if (last == 0 || length <= 0f) return samples[0];
            if (length >= lengths[last]) return samples[last];
            int i = 1;
            while (lengths[i] < length) i++;
            float seg = lengths[i] - lengths[i - 1];
            return Lerp(samples[i - 1], samples[i], seg > 0f ? (length - lengths[i - 1]) / seg : 1f);
        }
    }
}
