// Stand-in for DOTween (DG.Tweening): the DOTween entry point and the manager that advances tweens on the stand-in clock (FrameDriver.Tick). Not the real library (see README.md).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Holds every live tween. Each frame (FrameDriver.Tick) the top-level tweens move by the frame's
    /// delta time; a tween whose target was destroyed stops without callbacks. FrameDriver.ResetDone
    /// drops every tween.
    /// </summary>
    public static class DOTween
    {
        internal const Ease defaultEaseType = Ease.OutQuad;

        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            FrameDriver.Tick += Update;
            FrameDriver.ResetDone += Clear;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static List<Tween> Snapshot()
        {
            return new List<Tween>(tweens);
        }

        private static void Update(float deltaTime)
        {
            if (tweens.Count == 0) return;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || tween.sequenceParent != null) continue;
                if (tween.TargetDestroyed)
                {
                    tween.KillSilently();
                    continue;
                }
                if (!tween.isPlaying) continue;
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.KillSilently();
                }
            }
        }

        private static void Clear()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.silent = true;
                tween.active = false;
                tween.isPlaying = false;
            }
            tweens.Clear();
            ShakeRandom.Reset();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, Lerp.Float);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(null, getter, setter, endValue, duration, Lerp.Vector2);
        }

        /// <summary>Tweens only the alpha of a color.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(null, getter, setter, new Color(0f, 0f, 0f, endValue), duration, Lerp.Alpha);
        }

        /// <summary>True while a live tween has this target (not those nested in sequences).</summary>
        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween tween in tweens)
            {
                if (tween.active && tween.sequenceParent == null && Equals(tween.target, targetOrId)) return true;
            }
            return false;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls <paramref name="callback"/> once <paramref name="delay"/> seconds have passed (at the next frame for 0).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
        }
    }

    /// <summary>Unclamped interpolations (eases such as OutBack and OutElastic go past the end).</summary>
    internal static class Lerp
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Vector2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Vector3 Vector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color Color(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static Color Alpha(Color a, Color b, float t)
        {
            return new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t);
        }
    }
}
