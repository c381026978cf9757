// Stand-in for DOTween (DG.Tweening): the tween base class, its time model and callbacks. Tweens move their value over the stand-in clock (FrameDriver.Tick). Not the real library (see README.md).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        /// <summary>Shortest way to the end rotation (never more than 180 degrees per axis).</summary>
        Fast,
        /// <summary>Straight from the start angles to the end angles, even beyond 360.</summary>
        FastBeyond360,
        /// <summary>Adds the given angles to the start rotation, around the local axes.</summary>
        LocalAxisAdd
    }

    /// <summary>
    /// A tween: a delay, then <c>loops</c> runs of <c>duration</c> seconds each. The manager (DOTween)
    /// advances top-level tweens every frame; a tween put in a Sequence is advanced by its sequence.
    /// </summary>
    public abstract class Tween
    {
        internal Tween()
        {
            DOTween.Add(this);
        }

        internal object target;

        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true;

        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal Sequence sequenceParent;

        internal bool startupDone;
        internal float elapsedDelay;
        internal bool delayComplete;
        internal float fullPosition;
        internal int completedLoops;
        internal bool isComplete;
        internal bool silent;

        internal bool InfiniteLoops { get { return loops < 0; } }

        /// <summary>Delay plus all loops; an endless tween counts one loop (as when nested).</summary>
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        internal bool TargetDestroyed
        {
            get
            {
                var unityObject = target as UnityEngine.Object;
                return !ReferenceEquals(unityObject, null) && unityObject == null;
            }
        }

        /// <summary>Reads the start values (first time the tween is rendered).</summary>
        internal virtual void Startup()
        {
            startupDone = true;
        }

        /// <summary>Renders one loop at <paramref name="position"/> (0..duration) going forward or back.</summary>
        internal abstract void RenderLoop(float position, bool backwards);

        /// <summary>Called when a new loop starts over from its beginning (Restart loops).</summary>
        internal virtual void OnLoopRestart()
        {
        }

        internal float EasedRatio(float position)
        {
            return EaseMath.Evaluate(easeType, easeCurve, position / LoopDuration, easeOvershootOrAmplitude, easePeriod);
        }

        internal void Fire(TweenCallback callback)
        {
            if (callback != null && !silent) callback();
        }

        /// <summary>Runs the delay, then moves the play head by <paramref name="deltaTime"/>.</summary>
        internal void Advance(float deltaTime)
        {
            if (!isBackwards && !delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay) return;
                deltaTime = elapsedDelay - delay;
                delayComplete = true;
            }

            EnsureStarted();
            Goto(fullPosition + (isBackwards ? -deltaTime : deltaTime));

            if (!active) return;
            if (isBackwards && fullPosition <= 0f)
            {
                isPlaying = false;
            }
            else if (!isBackwards && isComplete)
            {
                isPlaying = false;
                if (autoKill) DoKill();
            }
        }

        internal void EnsureStarted()
        {
            if (!startupDone) Startup();
        }

        /// <summary>
        /// Puts the play head at <paramref name="position"/> (over all loops) and renders it, firing
        /// the ends of crossed loops, OnUpdate and OnComplete.
        /// </summary>
        internal void Goto(float position)
        {
            float loopDuration = LoopDuration;
            if (position < 0f) position = 0f;
            if (!InfiniteLoops && position > loopDuration * loops) position = loopDuration * loops;

            int newLoops = (int)(position / loopDuration);
            float loopPosition = position - newLoops * loopDuration;
            bool reachedEnd = false;
            if (!InfiniteLoops && newLoops >= loops)
            {
                newLoops = loops;
                loopPosition = loopDuration;
                reachedEnd = true;
            }

            bool forward = position >= fullPosition;
            bool renderedEnd = false;

            if (forward && newLoops > completedLoops)
            {
                // Ends each loop crossed (an endless tween with a tiny duration only renders the last ones).
                int first = Math.Max(completedLoops, newLoops - 4);
                for (int loop = first; loop < newLoops; loop++)
                {
                    completedLoops = loop;
                    RenderInLoop(loop, loopDuration, true);
                    if (!active) return;
                    if (!InfiniteLoops && loop + 1 >= loops)
                    {
                        renderedEnd = true;
                        break;
                    }
                    completedLoops = loop + 1;
                    if (loopType == LoopType.Restart) OnLoopRestart();
                }
            }

            completedLoops = newLoops;
            fullPosition = position;
            if (!renderedEnd) RenderInLoop(reachedEnd ? loops - 1 : newLoops, loopPosition, forward);
            if (!active) return;

            if (reachedEnd && !isComplete)
            {
                isComplete = true;
                Fire(onComplete);
            }
            else if (!reachedEnd)
            {
                isComplete = false;
            }
        }

        internal float LoopDuration
        {
            get { return duration > MinDuration ? duration : MinDuration; }
        }

        private const float MinDuration = 0.0001f;

        private void RenderInLoop(int loop, float loopPosition, bool forwardInTime)
        {
            bool mirrored = loopType == LoopType.Yoyo && (loop % 2) == 1;
            if (mirrored)
                RenderLoop(LoopDuration - loopPosition, forwardInTime);
            else
                RenderLoop(loopPosition, !forwardInTime);
        }

        /// <summary>Back to the start, values included, without callbacks.</summary>
        internal void RewindState(bool includeDelay)
        {
            if (startupDone)
            {
                bool wasSilent = silent;
                silent = true;
                bool wasBackwards = isBackwards;
                isBackwards = true;
                completedLoops = 0;
                RenderLoop(0f, true);
                isBackwards = wasBackwards;
                silent = wasSilent;
            }
            fullPosition = 0f;
            completedLoops = 0;
            isComplete = false;
            if (includeDelay)
            {
                elapsedDelay = 0f;
                delayComplete = delay <= 0f;
            }
            OnLoopRestart();
        }

        /// <summary>Stops the tween for good (OnKill fires); with <paramref name="complete"/> it first goes to its end.</summary>
        internal void KillTween(bool complete)
        {
            if (!active) return;
            if (complete) CompleteNow();
            DoKill();
        }

        /// <summary>Ends the tween: OnKill fires once, the manager forgets it.</summary>
        internal void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            OnKilled();
            Fire(onKill);
        }

        /// <summary>Ends the tween without any callback (reset, destroyed target).</summary>
        internal void KillSilently()
        {
            if (!active) return;
            silent = true;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        /// <summary>Goes to the end (for an endless tween, the end of the running loop).</summary>
        internal void CompleteNow()
        {
            if (!active) return;
            delayComplete = true;
            EnsureStarted();
            bool wasBackwards = isBackwards;
            isBackwards = false;
            if (InfiniteLoops)
            {
                // Snaps to the end of the running loop.
                RenderInLoop(completedLoops, LoopDuration, true);
                if (!active) return;
                isComplete = true;
                Fire(onComplete);
            }
            else
            {
                Goto(LoopDuration * loops);
            }
            isBackwards = wasBackwards;
            if (!active) return;
            isPlaying = false;
            if (autoKill) DoKill();
        }
    }

    /// <summary>A tween that changes one value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            easeType = DOTween.defaultEaseType;
        }

        /// <summary>Swaps start and end: the value jumps to the end value now and tweens back.</summary>
        internal abstract void SetFrom();
    }
}
