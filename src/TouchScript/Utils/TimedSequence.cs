/*
 * Keeps elements and their timestamps in two parallel lists in call order, stamping with Time.time
 * when no time is given, and returns the newest run of elements whose times exceed a cutoff. Each
 * query scans backward from the end and stops at the first timestamp not above the cutoff, so it
 * assumes times were added in nondecreasing order. Results come back oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Utils
{
    /// <exclude />
    internal sealed class TimedSequence<T>
    {
        List<T> points = new List<T>();
        List<float> timestamps = new List<float>();

        public void Add(T element)
        {
            Add(element, Time.time);
        }

        public void Add(T element, float time)
        {
            points.Add(element);
            timestamps.Add(time);
        }

        public void Clear()
        {
            points.Clear();
            timestamps.Clear();
        }

        public IList<T> FindElementsLaterThan(float time)
        {
            List<T> res = new List<T>();
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (timestamps[i] > time) res.Add(points[i]);
                else break;
            }
            res.Reverse();
            return res as IList<T>;
        }

        public IList<T> FindElementsLaterThan(float time, out float lastTime)
        {
            List<T> res = new List<T>();
            var i = points.Count - 1;
            for (; i >= 0; i--)
            {
                if (timestamps[i] > time) res.Add(points[i]);
                else break;
            }
            res.Reverse();

            // lastTime is the timestamp of the oldest returned element, or the cutoff if none;
            // e.g. times 1,2,3 with cutoff 1.5 stop at i=0, so lastTime is 2.
            if (i < points.Count - 1) lastTime = timestamps[i + 1];
            else lastTime = time;

            return res as IList<T>;
        }

        public IList<T> FindElementsLaterThan(float time, Predicate<T> predicate)
        {
            List<T> res = new List<T>();
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (timestamps[i] > time)
                {
                    if (predicate(points[i])) res.Add(points[i]);
                }
                else break;
            }
            res.Reverse();
            return res as IList<T>;
        }
    }
}
