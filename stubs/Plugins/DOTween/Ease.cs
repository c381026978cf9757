// Stand-in for DOTween (DG.Tweening): the ease types the game uses and their curves (standard easing equations, written here). Not the real library (see README.md).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        OutQuart,
        InBack,
        OutBack,
        InOutBack,
        InElastic,
        OutElastic,
        OutBounce,
        InOutBounce,
        InOutFlash
    }

    /// <summary>Maps a time ratio (0..1) to a progress ratio (0 at the start, 1 at the end).</summary>
    internal static class EaseMath
    {
        private const float TwoPi = (float)(Math.PI * 2.0);

        internal static float Evaluate(Ease ease, AnimationCurve curve, float t, float overshootOrAmplitude, float period)
        {
            if (t < 0f) t = 0f;
            if (t > 1f) t = 1f;
            if (curve != null) return curve.Evaluate(t);

            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutQuart:
                {
                    float u = 1f - t;
                    return 1f - u * u * u * u;
                }
                case Ease.InBack:
                {
                    float s = overshootOrAmplitude;
                    return t * t * ((s + 1f) * t - s);
                }
                case Ease.OutBack:
                {
                    float s = overshootOrAmplitude;
                    float u = t - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                }
                case Ease.InOutBack:
                {
                    float s = overshootOrAmplitude * 1.525f;
                    float u = t * 2f;
                    if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
                case Ease.InElastic:
                    return 1f - OutElastic(1f - t, overshootOrAmplitude, period);
                case Ease.OutElastic:
                    return OutElastic(t, overshootOrAmplitude, period);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    if (t < 0.5f) return 0.5f * (1f - OutBounce(1f - 2f * t));
                    return 0.5f * (1f + OutBounce(2f * t - 1f));
                case Ease.InOutFlash:
                    return InOutFlash(t, overshootOrAmplitude);
                default:
                    return t;
            }
        }

        // A sine wave that dies out over the time: amplitude (at least 1) and period (0.3 when unset).
        private static float OutElastic(float t, float amplitude, float period)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (period <= 0f) period = 0.3f;
            float shift;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                shift = period / 4f;
            }
            else
            {
                shift = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - shift) * TwoPi / period) + 1f;
        }

        // Four parabolic arcs of falling height.
        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f) return k * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }

        // Goes back and forth between start and end a number of times (the overshoot, rounded, made
        // odd so it ends at the end), each stroke eased in and out.
        private static float InOutFlash(float t, float flashes)
        {
            int strokes = Math.Max(1, (int)Math.Round(flashes));
            if (strokes % 2 == 0) strokes++;
            float v = t * strokes;
            int stroke = (int)v;
            if (stroke >= strokes) return 1f;
            float f = v - stroke;
            float smooth = 0.5f - 0.5f * (float)Math.Cos(Math.PI * f);
            return stroke % 2 == 0 ? smooth : 1f - smooth;
        }
    }
}
