// Stand-in for DOTween (DG.Tweening): the settings (SetEase, SetLoops, SetDelay, OnComplete...) and controls (Kill, Restart, Rewind, Play...) of a tween. Not the real library (see README.md).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.easeType = ease;
            t.easeCurve = null;
            t.easeOvershootOrAmplitude = overshoot;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.easeType = ease;
            t.easeCurve = null;
            t.easeOvershootOrAmplitude = amplitude;
            t.easePeriod = period;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t.sequenceParent == null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>With false the tween stays alive when it completes (it can be restarted).</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>The object DOKill, DOComplete and DOTween.IsTweening find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        /// <summary>Tweens from the given value to the current one (the value jumps there now).</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t.active && !t.startupDone) t.SetFrom();
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            if (t == null) return;
            t.CompleteNow();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !(t.isComplete && !t.isBackwards)) t.isPlaying = true;
            return t;
        }

        /// <summary>Stops the tween for good (OnKill fires); with <paramref name="complete"/> it first goes to its end. A null tween is ignored.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.KillTween(complete);
        }

        /// <summary>Back to the start (values too) and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.RewindState(includeDelay);
            t.isBackwards = false;
            t.isPlaying = true;
        }

        /// <summary>Back to the start (values too), paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.RewindState(includeDelay);
            t.isPlaying = false;
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = false;
            if (!t.isComplete) t.isPlaying = true;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = true;
            if (t.fullPosition > 0f) t.isPlaying = true;
        }

        /// <summary>False once the tween is killed.</summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        /// <summary>For a coroutine: waits until the tween is killed.</summary>
        public static CustomYieldInstruction WaitForKill(this Tween t)
        {
            return new TweenWait(() => t.active);
        }

        /// <summary>For a coroutine: waits until the tween has run <paramref name="elapsedLoops"/> loops or is killed.</summary>
        public static CustomYieldInstruction WaitForElapsedLoops(this Tween t, int elapsedLoops)
        {
            return new TweenWait(() => t.active && t.completedLoops < elapsedLoops);
        }

        private sealed class TweenWait : CustomYieldInstruction
        {
            private readonly Func<bool> waiting;

            public TweenWait(Func<bool> waiting)
            {
                this.waiting = waiting;
            }

            public override bool keepWaiting
            {
                get { return waiting(); }
            }
        }
    }
}
