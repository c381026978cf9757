// Stand-in for DOTween (DG.Tweening): Sequence, a timeline of nested tweens and callbacks run in order. Not the real library (see README.md).
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens and callbacks placed on a timeline. Append puts an item at the current end, Insert at a
    /// given time; the sequence lasts until its last item ends. Nested tweens are driven by the
    /// sequence only (their own delay counts as part of their place on the timeline).
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Entry> entries = new List<Entry>();
        // Position rendered last in the running loop; -1 before anything of the loop was rendered.
        private float lastPosition = -1f;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            if (!Nest(tween)) return this;
            Add(new Entry { start = duration, tween = tween });
            duration += tween.FullDuration;
            return this;
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            if (!Nest(tween)) return this;
            Add(new Entry { start = atPosition, tween = tween });
            if (atPosition + tween.FullDuration > duration) duration = atPosition + tween.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            Add(new Entry { start = duration, callback = callback });
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Entry { start = atPosition, callback = callback });
            if (atPosition > duration) duration = atPosition;
            return this;
        }

        private bool Nest(Tween tween)
        {
            // A null, killed or already nested tween is skipped silently here, whereas DOTween
            // logs a warning for each of these cases; DOTween also refuses any addition once the
            // sequence has started playing, which this stub never checks.
            if (tween == null || !tween.active || tween.sequenceParent != null || tween == this) return false;
            tween.sequenceParent = this;
            tween.isPlaying = true;
            if (tween.loops < 0) tween.loops = 1;
            return true;
        }

        // Keeps the entries sorted by start time, in the order they were added for equal times.
        private void Add(Entry entry)
        {
            int index = entries.Count;
            while (index > 0 && entries[index - 1].start > entry.start) index--;
            entries.Insert(index, entry);
        }

        internal override void RenderLoop(float position, bool backwards)
        {
            if (easeType != Ease.Linear || easeCurve != null) position = EasedRatio(position) * LoopDuration;

            float from = lastPosition;
            if (!backwards)
            {
                for (int i = 0; i < entries.Count && active; i++)
                {
                    Entry entry = entries[i];
                    if (entry.callback != null)
                    {
                        if (entry.start > from && entry.start <= position) Fire(entry.callback);
                        continue;
                    }
                    float local = position - entry.start;
                    if (local < 0f) continue;
                    Tween child = entry.tween;
                    if (from - entry.start >= child.FullDuration && child.isComplete) continue;
                    RenderChild(child, local);
                }
            }
            else
            {
                for (int i = entries.Count - 1; i >= 0 && active; i--)
                {
                    Entry entry = entries[i];
                    if (entry.callback != null)
                    {
                        if (entry.start >= position && entry.start < from) Fire(entry.callback);
                        continue;
                    }
                    if (from - entry.start <= 0f) continue;
                    float local = position - entry.start;
                    RenderChild(entry.tween, local < 0f ? 0f : local);
                }
            }
            lastPosition = position;
        }

        private void RenderChild(Tween child, float local)
        {
            if (!child.active || child.TargetDestroyed) return;
            float time = local - child.delay;
            if (time < 0f)
            {
                if (!child.startupDone || child.fullPosition <= 0f) return;
                time = 0f;
            }
            bool wasSilent = child.silent;
            child.silent = silent;
            child.EnsureStarted();
            float full = child.LoopDuration * child.loops;
            child.Goto(time > full ? full : time);
            child.silent = wasSilent;
        }

        internal override void OnLoopRestart()
        {
            lastPosition = -1f;
            foreach (Entry entry in entries)
            {
                if (entry.tween == null) continue;
                entry.tween.fullPosition = 0f;
                entry.tween.completedLoops = 0;
                entry.tween.isComplete = false;
                entry.tween.OnLoopRestart();
            }
        }

        internal override void OnKilled()
        {
            foreach (Entry entry in entries)
            {
                if (entry.tween != null) entry.tween.KillSilently();
            }
        }
    }
}
