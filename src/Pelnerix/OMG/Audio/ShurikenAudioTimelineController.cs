/*
 * Drives audio timeline tracks from a particle system's playback position. Initialize finds the
 * particle system and loads the "default" track. It disables the component when either is missing
 * or the track is empty. Each Run turns the previous and current particle times into fractions of
 * the duration and passes that range to the base Run, but only when the time has changed.
 */
using UnityEngine;

namespace Pelnerix.OMG.Audio
{
    public class ShurikenAudioTimelineController : AudioTimelineController
    {
        [SerializeField]
        protected ParticleSystem m_particleSystem;

        protected float m_previousTime;

        private void Reset()
        {
            m_particleSystem = GetComponent<ParticleSystem>();
        }

        protected override void Initialize()
        {
            if (null == m_particleSystem)
            {
                m_particleSystem = GetComponent<ParticleSystem>();
            }

            if (null != m_particleSystem)
            {
                LoadTrackData("default");

                if (null != m_currentTrackData && 0 != m_currentTrackData.Length)
                {
                    m_initialized = true;
                    return;
                }
            }

            enabled = false;
        }

        public override void Run()
        {
            if (m_previousTime != m_particleSystem.time)
            {
                // With duration 2, previous time 0.5 and current time 1, this runs the range 0.25
                // to 0.5.
                var from = m_previousTime / m_particleSystem.duration;
                var to = m_particleSystem.time / m_particleSystem.duration;

                Run(from, to);

                m_previousTime = m_particleSystem.time;
            }
        }

        protected override void LoadTrackData(string trackName)
        {
            // Reset so the first range after loading starts at zero.
            m_previousTime = 0.0f;

            base.LoadTrackData(trackName);
        }
    }
}
