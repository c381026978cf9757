/*
 * Drives the audio timeline from a GAF movie clip. Initialize waits in a coroutine until the clip
 * is initialized and loaded, then loads its track. Each Run call reloads track data when the
 * clip's sequence or timeline changes. It then turns the last and current frames into fractions of
 * the current sequence and hands them to the base Run. m_movieClipLastFrame holds the frame
 * handled by the previous Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GAF.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelnerix.OMG.Audio
{
    public class GAFAudioTimelineController : AudioTimelineController
    {
        [SerializeField]
        protected GAFMovieClip m_movieClip;

        protected uint m_movieClipLastFrame;
        protected int m_currentTimelineId = -1;
        protected int m_previousAnimationID = -1;

        public GAFMovieClip movieClip
        {
            get { return m_movieClip; }
            set { m_movieClip = value; }
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which picks up a
        /// clip on the same object.
        /// </summary>
        private void Reset()
        {
            m_movieClip = GetComponent<GAFMovieClip>();
        }

        protected override void Initialize()
        {
            StartCoroutine(InitializationCoroutine());
        }

        private IEnumerator InitializationCoroutine()
        {
            if (null == m_movieClip)
            {
                m_movieClip = GetComponent<GAFMovieClip>();
            }

            if (null != m_movieClip)
            {
                while (!m_movieClip.isInitialized || !m_movieClip.isLoaded)
                {
                    yield return null;
                }

                int timelineId = m_movieClip.timelineID;
                LoadTrackData(timelineId);
                m_initialized = true;
            }
            else
            {
                // Without a clip the component disables itself, and m_initialized stays false.
                enabled = false;
            }
        }

        public override void Run()
        {
            // A new sequence starts from its start frame and loads the events stored under the
            // sequence's name.
            if (m_movieClip.getCurrentSequenceIndex() != m_previousAnimationID)
            {
                m_movieClipLastFrame = m_movieClip.currentSequence.startFrame;
                LoadTrackData(m_movieClip.sequenceIndexToName(m_movieClip.getCurrentSequenceIndex()));
            }

            m_previousAnimationID = (int)m_movieClip.getCurrentSequenceIndex();

            if (!m_movieClip.isInitialized)
            {
                Debug.LogWarning("GAFAudioTimelineController on '{0}' is updating but isn't initialized properly. : " + gameObject.name);
            }

            if (!m_movieClip.isLoaded)
            {
                Debug.LogWarning("GAFAudioTimelineController on '{0}' is updating and is initialized but isn't loaded properly. : " + gameObject.name);
            }

            int currentTimelineId = m_movieClip.timelineID;
            
            if (currentTimelineId != m_currentTimelineId)
            {
                // A timeline change loads the events stored under the clip's symbol name and sets
                // the last frame back to 0.
                LoadTrackData(currentTimelineId);
            }

            if (m_currentTrackData == null || m_currentTrackData.Length == 0)
            {
                return;
            }

            uint currentFrame = m_movieClip.GetCurrentFrame() - 1;

            // only update when we are on a new frame
            if (currentFrame != m_movieClipLastFrame)
            {
                uint duration = m_movieClip.currentSequence.endFrame - m_movieClip.currentSequence.startFrame;
                // A sequence from frame 10 to 30 with last frame 15 and current frame 20 gives
                // 0.25 and 0.5. The long cast keeps the subtraction signed, so a last frame of 0
                // gives -0.5 instead of wrapping as a uint.
                float previousPosition = (float) ((long) m_movieClipLastFrame - m_movieClip.currentSequence.startFrame) / duration;
                float currentPosition = (float) (currentFrame - m_movieClip.currentSequence.startFrame) / duration;

                Run(previousPosition, currentPosition);
                m_movieClipLastFrame = currentFrame;
            }
        }

        protected void LoadTrackData(int timelineId)
        {
            m_movieClipLastFrame = 0;
            m_currentTimelineId = timelineId;
            string trackName = m_movieClip.GetSymbolName();
            LoadTrackData(trackName);
        }
    }
}
