// Stand-in for the Unity engine: coroutines, yield instructions and Invoke timers, resumed by the frame driver. Not the real engine (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines as stacks of enumerators. Starting one runs it at once up to its first
    /// yield. A yielded IEnumerator is pushed onto the stack. A yielded Coroutine parks the caller
    /// until that one finishes. Other yields are resumed by the frame driver after Update, or after
    /// LateUpdate for WaitForEndOfFrame, and never in the frame they were yielded. Invokes then
    /// call named methods by reflection. Unlike Unity, which resumes WaitForFixedUpdate after the
    /// physics step, this stub treats it like a null yield and resumes it after the next frame's
    /// Update.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal bool m_Done;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // Counts stand-in unscaled time (Time.realtimeSinceStartup), from the first check.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Unscaled + waitTime;
                if (Time.s_Unscaled + 1e-6 >= m_Until)
                {
                    m_Until = -1;
                    return false;
                }
                return true;
            }
        }

        public override void Reset()
        {
            m_Until = -1;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Root = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.m_Wait = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    if (!Engine.s_Silent) Debug.LogException(e, c.m_Owner);
                    End(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.m_Done) continue;
                    other.m_Waiters.Add(c);
                    c.m_Wait = other;
                    return;
                }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null) c.m_WaitUntil = Time.s_Time + wfs.m_Seconds;
                return;
            }
        }

        static void End(Coroutine c)
        {
            c.m_Done = true;
            s_All.Remove(c);
        }

        static void Finish(Coroutine c)
        {
            End(c);
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == c && Alive(w)) Advance(w);
            c.m_Waiters.Clear();
        }

        static bool Alive(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy;
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_Wait;
            if (w is Coroutine || w is WaitForEndOfFrame) return false;
            if (Time.frameCount <= c.m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.s_Time + 1e-6 >= c.m_WaitUntil;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        // After Update: coroutines that waited for null, seconds, an operation...
        internal static void ResumeReady()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (!Alive(c)) { End(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        internal static void ResumeEndOfFrame()
        {
            List<Coroutine> eof = new List<Coroutine>();
            foreach (Coroutine c in s_All)
                if (c.m_Wait is WaitForEndOfFrame) eof.Add(c);
            foreach (Coroutine c in eof)
            {
                if (c.m_Done) continue;
                if (!Alive(c)) { End(c); continue; }
                Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_All.ToArray())
                if (c.m_Owner == (object)owner && c.m_Root == routine) End(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null)
            {
                Debug.LogError("routine is null");
                return;
            }
            if (routine.m_Owner == (object)owner) End(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_All.ToArray())
                if (c.m_Owner == (object)owner && c.m_MethodName == methodName) End(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All.ToArray())
                if (c.m_Owner == (object)owner) End(c);
        }

        internal static void Reset()
        {
            foreach (Coroutine c in s_All) c.m_Done = true;
            s_All.Clear();
        }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour Owner;
            public string Name;
            public double Due;
            public float Repeat;
            public int Frame;
            public bool Cancelled;
        }

        static readonly List<Entry> s_List = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (owner.m_Destroyed) return;
            s_List.Add(new Entry { Owner = owner, Name = name, Due = Time.s_Time + time, Repeat = repeat, Frame = Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_List)
                if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
            s_List.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_List)
                if (!e.Cancelled && e.Owner == (object)owner && (name == null || e.Name == name)) return true;
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in s_List.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (Time.frameCount <= e.Frame || Time.s_Time + 1e-6 < e.Due) continue;
                if (e.Repeat < 0f)
                {
                    e.Cancelled = true;
                    Engine.CallMethod(e.Owner, e.Name, null, false);
                    continue;
                }
                Engine.CallMethod(e.Owner, e.Name, null, false);
                if (e.Repeat <= 0f) { e.Due = Time.s_Time; e.Frame = Time.frameCount; }
                else
                {
                    e.Due += e.Repeat;
                    if (e.Due + 1e-6 <= Time.s_Time) e.Due = Time.s_Time + e.Repeat;
                }
            }
            s_List.RemoveAll(e => e.Cancelled);
        }

        internal static void Reset()
        {
            s_List.Clear();
        }
    }
}
