// Stand-in for DOTween's ease functions (DG.Tweening, not available here): the standard Penner
// easing formulas, t in 0..1 mapped to progress (Back and Elastic overshoot).
using System;

namespace DG.Tweening
{
    internal static class Easing
    {
        /// <summary>
        /// The overshoot is fixed at DOTween's default here, and the three Back eases always use
        /// it. DOTween lets SetEase(ease, overshoot) set a different value.
        /// </summary>
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f ? Pow(2, 20 * t - 10) / 2 : (2 - Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1f - Sqrt(1 - t * t);
                case Ease.OutCirc: return Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - Sqrt(1 - 4 * t * t)) / 2 : (Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1) / 2;
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return -Pow(2, 10 * t - 10) * (float)Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3));
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return Pow(2, -10 * t) * (float)Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1;
                case Ease.InOutElastic:
                {
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    double c = 2 * Math.PI / 4.5;
                    return t < 0.5f
                        ? -(Pow(2, 20 * t - 10) * (float)Math.Sin((20 * t - 11.125) * c)) / 2
                        : Pow(2, -20 * t + 10) * (float)Math.Sin((20 * t - 11.125) * c) / 2 + 1;
                }
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + (Back + 1) * u * u * u + Back * u * u; }
                case Ease.InOutBack:
                {
                    float c = Back * 1.525f;
                    return t < 0.5f
                        ? (2 * t) * (2 * t) * ((c + 1) * 2 * t - c) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((c + 1) * (2 * t - 2) + c) + 2) / 2;
                }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                default: return Out(t, 2);    // Unset: DOTween's default, OutQuad
            }
        }

        static float In(float t, int n) { return Pow(t, n); }
        static float Out(float t, int n) { return 1f - Pow(1 - t, n); }
        static float InOut(float t, int n)
        {
            return t < 0.5f ? Pow(2, n - 1) * Pow(t, n) : 1f - Pow(-2 * t + 2, n) / 2;
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        static float Pow(double x, double y) { return (float)Math.Pow(x, y); }
        static float Sqrt(float x) { return (float)Math.Sqrt(Math.Max(0f, x)); }
    }
}
