/*
 * Plays FMOD sounds when an animation passes marked points. AudioTimelineData stores, for each
 * track name, AudioTimelineEvents sorted by their position within the track, and flattens that map
 * into lists so Unity can serialize it. A subclass of AudioTimelineController registers with the
 * AudioManager in OnEnable and loads a track's events with LoadTrackData. On each Run call it
 * passes the previous and current positions to the protected Run, which plays every event crossed
 * since the last call, with m_trackDataIndex carried between calls as the next unplayed event.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;

namespace Pelnerix.OMG.Audio
{
    public abstract class AudioTimelineController : MonoBehaviour
    {
        private const string LoadTrackError = "AudioTimelineController created without data in game object named '{0}'.";

        /// <summary>
        /// Asset that holds the events of every track. LoadTrackData logs an error when it is not
        /// set.
        /// </summary>
        public AudioTimelineData data;

        /// <summary>
        /// Index of the next event to test in m_currentTrackData. Events before it have already
        /// played during this pass over the track.
        /// </summary>
        protected int m_trackDataIndex;
        protected AudioTimelineEvent[] m_currentTrackData;
        protected bool m_registered;
        protected bool m_initialized;

        public bool initialized
        {
            get { return m_initialized; }
        }

        protected abstract void Initialize();
        public abstract void Run();

        protected virtual void OnEnable()
        {
            GameObject audioManagerObject = GameObject.FindWithTag("AudioManager");
            AudioManager am = (null != audioManagerObject) ? audioManagerObject.GetComponent<AudioManager>() : null;

            // Without an initialized AudioManager the component switches itself off and does not
            // register, so OnDisable has nothing to undo.
            if (null == am || !am.initialized)
            {
                enabled = false;
                return;
            }

            am.RegisterAudioTimelineController(this);
            m_registered = true;

            // Initialize runs on the first successful enable. Later enables call Restore, which
            // does nothing unless a subclass overrides it.
            if (!m_initialized)
            {
                Initialize();
            }
            else
            {
                Restore();
            }
        }

        protected virtual void OnDisable()
        {
            if (m_registered)
            {
                GameObject audioManagerObject = GameObject.FindWithTag("AudioManager");
                AudioManager am = (null != audioManagerObject) ? audioManagerObject.GetComponent<AudioManager>() : null;

                // m_registered stays true when no manager is found here, so the next OnDisable
                // tries again.
                if (null != am)
                {
                    am.UnregisterAudioTimelineController(this);
                    m_registered = false;
                }
            }
        }

        protected virtual void Restore()
        {
        }

        protected virtual void LoadTrackData(string trackName)
        {
            m_trackDataIndex = 0;

            if (null != data)
            {
                // An unknown track name leaves m_currentTrackData null. The index is reset to 0 in
                // either case.
                data.GetEvents(trackName, out m_currentTrackData);
            }
            else
            {
                Debug.LogError(LoadTrackError + " : " + gameObject.name);
            }
        }

        /// <summary>
        /// Positions are fractions of the track. m_currentTrackData must be non-null because its
        /// Length is read. Events must be sorted by position, because the loop stops at the first
        /// event that falls outside the window.
        /// </summary>
        protected void Run(float previousPosition, float currentPosition)
        {
            // A smaller current position means the track looped, so the window is stretched back
            // by one and scanning restarts from the first event. For example, 0.9 followed by 0.1
            // makes the window -0.1 to 0.1, so events at 0 and 0.05 play.
            if (currentPosition < previousPosition)
            {
                previousPosition--;
                m_trackDataIndex = 0;
            }

            // play events
            while (m_trackDataIndex < m_currentTrackData.Length)
            {
                AudioTimelineEvent trackData = m_currentTrackData[m_trackDataIndex];

                if (previousPosition <= trackData.position && currentPosition >= trackData.position)
                {
                    // An event with no asset id plays nothing but is still passed over.
                    if (!string.IsNullOrEmpty(trackData.assetId))
                    {
                        AudioManager am = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
                        // With removeSpatialization the asset plays with no transform target;
                        // otherwise it follows this object.
                        Transform target = (!trackData.removeSpatialization) ? transform : null;
                        EventInstance eventInstance = am.PlayAsset(trackData.assetId, target, true);

                        if (eventInstance != null && trackData.registerParameters)
                        {
                            am.RegisterEventInstance(eventInstance, true);
                        }
                    }

                    m_trackDataIndex++;
                }
                else
                {
                    break;
                }
            }
        }
    }

    public class AudioTimelineData : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Orders events by ascending position, which the protected Run relies on.
        /// </summary>
        public class AudioTimelineEventPositionComparer : IComparer<AudioTimelineEvent>
        {
            public int Compare(AudioTimelineEvent a, AudioTimelineEvent b)
            {
                return a.position.CompareTo(b.position);
            }
        }

        /// <summary>
        /// Unity does not serialize dictionaries, so this map is written into the three lists below
        /// on save and rebuilt from them on load.
        /// </summary>
        protected Dictionary<string, AudioTimelineEvent[]> m_events = new Dictionary<string, AudioTimelineEvent[]>();

        [SerializeField]
        protected List<string> m_keys;

        [SerializeField]
        protected List<int> m_valueCounts;

        [SerializeField]
        protected List<AudioTimelineEvent> m_values;

        public void GetEvents(string trackName, out AudioTimelineEvent[] data)
        {
            m_events.TryGetValue(trackName, out data);
        }

        /// <summary>
        /// OnBeforeSerialize clears m_keys and m_valueCounts, so the lists are created here when
        /// they are absent.
        /// </summary>
        public void OnEnable()
        {
            if (m_keys == null)
            {
                m_keys = new List<string>();
            }

            if (m_valueCounts == null)
            {
                m_valueCounts = new List<int>();
            }

            if (m_values == null)
            {
                m_values = new List<AudioTimelineEvent>();
            }
        }

        public void OnBeforeSerialize()
        {
            m_keys.Clear();
            m_valueCounts.Clear();

            int totalValues = 0;

            // Counts and keys come from two walks over the same unchanged dictionary, so both
            // lists follow the same order.
            foreach (AudioTimelineEvent[] values in m_events.Values)
            {
                m_valueCounts.Add(values.Length);
                totalValues += values.Length;
            }

            m_values = new List<AudioTimelineEvent>(totalValues);

            foreach (KeyValuePair<string, AudioTimelineEvent[]> kvp in m_events)
            {
                m_keys.Add(kvp.Key);

                // Sorting happens in place, so the arrays held in m_events end up sorted as well.
                Array.Sort(kvp.Value, new AudioTimelineEventPositionComparer());

                foreach (AudioTimelineEvent value in kvp.Value)
                {
                    m_values.Add(value);
                }
            }
        }

        public void OnAfterDeserialize()
        {
            m_events.Clear();

            // Values are read back by a running offset. Keys [a, b] with counts [2, 3] give a the
            // values at 0 and 1 and give b the values at 2 to 4.
            int keyIndex = 0;
            int valueOffset = 0;
            for (; keyIndex < m_keys.Count; keyIndex++)
            {
                int valueCount = m_valueCounts[keyIndex];
                AudioTimelineEvent[] values = new AudioTimelineEvent[valueCount];
                m_values.CopyTo(valueOffset, values, 0, valueCount);

                m_events.Add(m_keys[keyIndex], values);
                valueOffset += valueCount;
            }
        }
    }

    [Serializable]
    public class AudioTimelineEvent
    {
        [SerializeField]
        protected float m_position;

        [SerializeField]
        protected string m_assetId;

        [SerializeField]
        protected bool m_registerParameters;

        [SerializeField]
        protected bool m_removeSpatialization;

        [SerializeField]
        protected string m_animationName;

        public AudioTimelineEvent()
        {
        }

        /// <summary>
        /// A null copy gives an event with default values.
        /// </summary>
        public AudioTimelineEvent(AudioTimelineEvent copy)
        {
            if (!ReferenceEquals(null, copy))
            {
                m_position = copy.m_position;
                m_assetId = copy.m_assetId;
                m_registerParameters = copy.m_registerParameters;
                m_removeSpatialization = copy.m_removeSpatialization;
                m_animationName = copy.m_animationName;
            }
        }

        public float position
        {
            get { return m_position; }
        }

        public string assetId
        {
            get { return m_assetId; }
        }

        public bool registerParameters
        {
            get { return m_registerParameters; }
        }

        public bool removeSpatialization
        {
            get { return m_removeSpatialization; }
        }

        public string animationName
        {
            get { return m_animationName; }
        }
    }
}
