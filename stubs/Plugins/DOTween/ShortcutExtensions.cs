// Stand-in for DOTween (DG.Tweening): the shortcut extensions (DOMove, DOScale, DOFade, DOColor, DORotate, DOPunchScale, DOShakeScale, DOJump...) the game calls. Not the real library (see README.md).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);
        }

        /// <summary>Moves by <paramref name="byValue"/>, adding to whatever else moves the object.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, byValue, duration,
                (start, by, t) =>
                {
                    Vector3 now = Lerp.Vector3(Vector3.zero, by, t);
                    Vector3 step = now - applied;
                    applied = now;
                    // With snapping, this stub rounds the whole resulting position. DOTween rounds
                    // the accumulated offset and adds the difference, so an object that starts at
                    // a fractional position stays fractional there.
                    return Snap(target.position + step, snapping);
                });
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTween(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTween(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        /// <summary>
        /// Scale swings around its start value by <paramref name="punch"/>, <paramref name="vibrato"/>
        /// half-swings dying out linearly, back to the start at the end. The swings away from the
        /// punch direction are scaled by <paramref name="elasticity"/> (0..1).
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, punch, duration,
                (start, p, t) => start + p * PunchOffset(t, vibrato, elasticity));
            tween.easeType = Ease.Linear;
            return tween;
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        /// <summary>
        /// Scale jumps around its start value: <paramref name="vibrato"/> random points within
        /// <paramref name="strength"/> (shrinking to nothing by the end with fadeOut), back to the start.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // DOShakeScale ignores randomness here. The points come from ShakeRandom's fixed-seed
            // generator, so the same calls after a reset give the same shake. DOTween instead uses
            // randomness, in degrees, to vary the direction of each shake step, and draws from
            // Unity's random generator.
            Vector3[] points = ShakeRandom.Points(vibrato, fadeOut);
            var tween = new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, strength, duration,
                (start, s, t) => start + Vector3.Scale(ShakeRandom.At(points, t), s));
            tween.easeType = Ease.Linear;
            return tween;
        }

        /// <summary>Straight to <paramref name="endValue"/> with <paramref name="numJumps"/> arcs of <paramref name="jumpPower"/> height on Y.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return JumpTween(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return JumpTween(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        // ---- RectTransform ----

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, t) => Snap(Lerp.Vector2(a, b, t), snapping));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(0f, endValue), duration,
                (a, b, t) =>
                {
                    Vector2 now = target.anchoredPosition;
                    now.y = Snap(Lerp.Float(a.y, b.y, t), snapping);
                    return now;
                });
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // As in DOShakeScale, randomness is ignored here, unlike DOTween, where it varies the
            // direction of each shake step. These offsets repeat after a ShakeRandom reset.
            Vector3[] points = ShakeRandom.Points(vibrato, fadeOut);
            var tween = new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, strength, duration,
                (start, s, t) =>
                {
                    Vector3 offset = ShakeRandom.At(points, t);
                    return Snap(new Vector2(start.x + offset.x * s.x, start.y + offset.y * s.y), snapping);
                });
            tween.easeType = Ease.Linear;
            return tween;
        }

        // ---- Colors and alpha ----

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return AlphaTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, string property, float duration)
        {
            return AlphaTween(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration, Lerp.Color);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration, Lerp.Color);
        }

        // ---- UI values ----

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float, float, FloatOptions>(target, () => target.value, v => target.value = v, endValue, duration,
                (a, b, t) => Snap(Lerp.Float(a, b, t), snapping));
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<float, float, FloatOptions>(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration,
                (a, b, t) => Snap(Lerp.Float(a, b, t), snapping));
        }

        // ---- Control by target ----

        /// <summary>Kills the tweens whose target is this component (not those nested in sequences). Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in DOTween.Snapshot())
            {
                if (!tween.active || tween.sequenceParent != null || !ReferenceEquals(tween.target, target)) continue;
                tween.Kill(complete);
                count++;
            }
            return count;
        }

        /// <summary>Sends the tweens whose target is this component to their end (not those nested in sequences). Returns how many.</summary>
        public static int DOComplete(this Component target)
        {
            int count = 0;
            foreach (Tween tween in DOTween.Snapshot())
            {
                if (!tween.active || tween.sequenceParent != null || !ReferenceEquals(tween.target, target)) continue;
                tween.Complete();
                count++;
            }
            return count;
        }

        /// <summary>Rewinds (and pauses) the tweens whose target is this component. Returns how many.</summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween tween in DOTween.Snapshot())
            {
                if (!tween.active || tween.sequenceParent != null || !ReferenceEquals(tween.target, target)) continue;
                tween.Rewind(includeDelay);
                count++;
            }
            return count;
        }

        // ---- Builders ----

        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration,
                (a, b, t) => Snap(Lerp.Vector3(a, b, t), snapping));
        }

        // Moves one axis (0 = x, 1 = y) and leaves the others as they are at each frame.
        private static TweenerCore<Vector3, Vector3, VectorOptions> AxisTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration, bool snapping)
        {
            Vector3 end = Vector3.zero;
            end[axis] = endValue;
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, end, duration,
                (a, b, t) =>
                {
                    Vector3 now = getter();
                    now[axis] = Snap(Lerp.Float(a[axis], b[axis], t), snapping);
                    return now;
                });
        }

        private static TweenerCore<Color, Color, ColorOptions> AlphaTween(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, getter, setter, new Color(0f, 0f, 0f, endValue), duration,
                (a, b, t) =>
                {
                    Color now = getter();
                    now.a = Lerp.Float(a.a, b.a, t);
                    return now;
                });
        }

        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> RotateTween(object target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, getter, setter, endValue, duration,
                (start, end, t) =>
                {
                    if (mode == RotateMode.LocalAxisAdd) return start * Quaternion.Euler(end * t);
                    Vector3 from = start.eulerAngles;
                    Vector3 change = mode == RotateMode.Fast
                        ? new Vector3(Mathf.DeltaAngle(from.x, end.x), Mathf.DeltaAngle(from.y, end.y), Mathf.DeltaAngle(from.z, end.z))
                        : end - from;
                    return Quaternion.Euler(from + change * t);
                });
        }

        private static Sequence JumpTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            int jumps = Math.Max(1, numJumps);
            var move = new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration,
                (a, b, t) =>
                {
                    Vector3 now = Lerp.Vector3(a, b, t);
                    float inJump = t * jumps - (float)Math.Floor(t * jumps);
                    if (t >= 1f) inJump = 0f;
                    now.y += jumpPower * 4f * inJump * (1f - inJump);
                    return Snap(now, snapping);
                });
            move.easeType = Ease.Linear;
            Sequence sequence = DOTween.Sequence().Append(move);
            sequence.target = target;
            return sequence;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        private static Vector2 Snap(Vector2 value, bool snapping)
        {
            return snapping ? new Vector2(Snap(value.x, true), Snap(value.y, true)) : value;
        }

        private static Vector3 Snap(Vector3 value, bool snapping)
        {
            return snapping ? new Vector3(Snap(value.x, true), Snap(value.y, true), Snap(value.z, true)) : value;
        }

        // Damped swing: 0 at both ends, vibrato half-swings, the reverse swings scaled by elasticity.
        private static float PunchOffset(float t, int vibrato, float elasticity)
        {
            if (t <= 0f || t >= 1f) return 0f;
            float swing = (float)Math.Sin(Math.PI * Math.Max(1, vibrato) * t);
            if (swing < 0f) swing *= Mathf.Clamp01(elasticity);
            return swing * (1f - t);
        }
    }

    /// <summary>Shake offsets: seeded random points, so a run after FrameDriver.Reset repeats.</summary>
    internal static class ShakeRandom
    {
        private static System.Random random = new System.Random(1);

        internal static void Reset()
        {
            random = new System.Random(1);
        }

        // vibrato + 1 points in -1..1 on each axis, the first and last at zero.
        internal static Vector3[] Points(int vibrato, bool fadeOut)
        {
            int count = Math.Max(1, vibrato);
            var points = new Vector3[count + 1];
            for (int i = 1; i < count; i++)
            {
                float fade = fadeOut ? 1f - (float)i / count : 1f;
                points[i] = new Vector3(Next() * fade, Next() * fade, Next() * fade);
            }
            return points;
        }

        internal static Vector3 At(Vector3[] points, float t)
        {
            if (t <= 0f || t >= 1f) return Vector3.zero;
            float index = t * (points.Length - 1);
            int i = (int)index;
            return Lerp.Vector3(points[i], points[i + 1], index - i);
        }

        private static float Next()
        {
            return (float)(random.NextDouble() * 2.0 - 1.0);
        }
    }
}
