// Stand-in for the Unity engine: ParticleSystem, Animator and AudioSource. Nothing is drawn or heard; their play state follows stand-in time. Not the real engine (see README.md).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Counts time only: playing starts (with playOnAwake, when the system is first used) at the
    /// current Time.time, a system that does not loop stops after its duration, and particles stay
    /// alive startLifetime seconds after the last emission. Defaults as in the engine: 5 s, looping,
    /// play on awake, 5 s lifetime.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public bool playOnAwake
            {
                get { return m_System.m_PlayOnAwake; }
                set { m_System.m_PlayOnAwake = value; }
            }
        }

        private sealed class State
        {
            internal bool playing;
            internal float start;
            internal float aliveUntil = float.NegativeInfinity;
        }

        // Play state is kept outside the fields, so a copy made by Instantiate starts afresh.
        private static readonly ConditionalWeakTable<ParticleSystem, State> s_States = new ConditionalWeakTable<ParticleSystem, State>();

        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal float m_StartLifetime = 5f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public float duration
        {
            get { return m_Duration; }
        }

        private State Current
        {
            get
            {
                State s;
                if (s_States.TryGetValue(this, out s)) return s;
                s = new State();
                s_States.Add(this, s);
                if (m_PlayOnAwake) Begin(s);
                return s;
            }
        }

        private void Begin(State s)
        {
            s.playing = true;
            s.start = Time.time;
        }

        private static void Update(ParticleSystem ps, State s)
        {
            if (!s.playing || ps.m_Loop || Time.time - s.start < ps.m_Duration) return;
            s.playing = false;
            s.aliveUntil = Mathf.Max(s.aliveUntil, s.start + ps.m_Duration + ps.m_StartLifetime);
        }

        public bool isPlaying
        {
            get
            {
                var s = Current;
                Update(this, s);
                return s.playing;
            }
        }

        /// <summary>Seconds into the current cycle.</summary>
        public float time
        {
            get
            {
                var s = Current;
                Update(this, s);
                if (!s.playing) return 0f;
                var t = Time.time - s.start;
                return m_Loop && m_Duration > 0f ? t % m_Duration : Mathf.Min(t, m_Duration);
            }
        }

        public void Play()
        {
            var s = Current;
            Update(this, s);
            if (!s.playing) Begin(s);
        }

        public void Stop()
        {
            var s = Current;
            Update(this, s);
            if (!s.playing) return;
            s.playing = false;
            s.aliveUntil = Mathf.Max(s.aliveUntil, Time.time + m_StartLifetime);
        }

        public void Emit(int count)
        {
            if (count <= 0) return;
            var s = Current;
            s.aliveUntil = Mathf.Max(s.aliveUntil, Time.time + m_StartLifetime);
        }

        public bool IsAlive()
        {
            var s = Current;
            Update(this, s);
            return s.playing || Time.time < s.aliveUntil;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_NameHash;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            return name != null && name.GetHashCode() == m_NameHash;
        }
    }

    /// <summary>
    /// Holds its parameters. There is no controller: each trigger or Play starts a new state of
    /// one second (scaled by speed) that does not loop, so waits on the state's end come true.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private string m_State = "";
        private float m_StateStart = float.NegativeInfinity;
        [SerializeField] private float m_Speed = 1f;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        /// <summary>A trigger reads as a set bool until it is reset.</summary>
        public void SetTrigger(string name)
        {
            m_Bools[name] = true;
            StartState(name);
        }

        public void ResetTrigger(string name)
        {
            m_Bools[name] = false;
        }

        /// <summary>A bool turned on starts its state, as a transition on it would.</summary>
        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name))
                StartState(name);
            m_Bools[name] = value;
        }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

        public void Play(string stateName)
        {
            StartState(stateName);
        }

        private void StartState(string name)
        {
            m_State = name ?? "";
            m_StateStart = Time.time;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo
            {
                m_NameHash = m_State.GetHashCode(),
                normalizedTime = (Time.time - m_StateStart) * m_Speed,
                length = 1f,
                // The entry state (nothing played yet) loops, like an idle state.
                loop = float.IsNegativeInfinity(m_StateStart)
            };
        }
    }

    /// <summary>
    /// Plays nothing; its position (timeSamples) follows stand-in time at the clip's frequency
    /// times pitch and stays at the clip's end once reached.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Pitch = 1f;
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartTime;
        private float m_PausedSamples;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || m_Clip == null) return false;
                return Elapsed() < m_Clip.samples;
            }
        }

        private float Elapsed()
        {
            if (m_Clip == null) return 0f;
            if (m_Paused) return m_PausedSamples;
            return m_PausedSamples + (Time.time - m_StartTime) * m_Clip.frequency * m_Pitch;
        }

        public int timeSamples
        {
            get
            {
                if (!m_Playing || m_Clip == null || m_Clip.samples <= 0) return 0;
                var s = Elapsed();
                return (int)Mathf.Min(s, m_Clip.samples);
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_PausedSamples = 0f;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_PausedSamples = 0f;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedSamples = Elapsed();
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        /// <summary>Nothing is heard.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }
}
