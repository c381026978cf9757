// Stand-in for the GAF animation plug-in (GAFInternal.Core, GAF.Core): movie clips that count frames while playing, at the asset's fps, driven by the stand-in clock (FrameDriver.Tick). Nothing is drawn. Not the real library (see README.md).
using System;
using System.Collections.Generic;
using GAFInternal.Assets;
using GAFInternal.Data;
using GAFInternal.Utils;
using UnityEngine;

namespace GAFInternal.Core
{
    public enum GAFWrapMode
    {
        Once,
        Loop
    }

    public interface IGAFMovieClip
    {
        void play();
        uint getFramesCount();
        float duration();
        uint sequenceNameToIndex(string name);
    }

    /// <summary>The clip's settings (copied with the clip on Instantiate).</summary>
    [Serializable]
    public class GAFClipSettings
    {
        public GAFWrapMode wrapMode = GAFWrapMode.Loop;
        public bool playAutomatically = true;
        public bool playInBackground;
        public bool hasIndividualMaterial;
        public int spriteLayerValue;
        public string spriteLayerName = "Default";
        public float zLayerScale = 1f;
        public Color animationColorMultiplier = Color.white;
        public Vector4 animationColorOffset = Vector4.zero;
    }

    /// <summary>
    /// A movie clip: a timeline of an asset, played one sequence at a time. While playing, the frame
    /// number (from 1) goes up at the asset's fps; at the end of the sequence it wraps (Loop) or stops
    /// and raises <see cref="on_stop_play"/> (Once). A clip without an asset is loaded with a one-frame
    /// placeholder that takes any sequence name.
    /// </summary>
    public class GAFBaseClip : MonoBehaviour, IGAFMovieClip
    {
        [SerializeField] private GAFAnimationAsset m_Asset;
        [SerializeField] private int m_TimelineID;
        [SerializeField] private GAFClipSettings m_Settings = new GAFClipSettings();

        private bool m_SetupDone;
        private bool m_Initialized;
        private bool m_Loaded;
        private bool m_Playing;
        private uint m_Frame = 1;
        private int m_SequenceIndex;
        private float m_Elapsed;

        public event Action<IGAFMovieClip> on_stop_play;

        public GAFAnimationAsset asset
        {
            get { EnsureSetup(); return m_Asset; }
        }

        public int timelineID
        {
            get { EnsureSetup(); return m_TimelineID; }
        }

        public GAFClipSettings settings
        {
            get
            {
                if (m_Settings == null) m_Settings = new GAFClipSettings();
                return m_Settings;
            }
            set { m_Settings = value; }
        }

        public bool isInitialized
        {
            get { EnsureSetup(); return m_Initialized; }
        }

        public bool isLoaded
        {
            get { EnsureSetup(); return m_Loaded; }
        }

        /// <summary>The current frame, from 1.</summary>
        public uint internalFrameNumber
        {
            get { EnsureSetup(); return m_Frame; }
        }

        public GAFSequenceData currentSequence
        {
            get { return Sequences()[m_SequenceIndex]; }
        }

        private void Awake()
        {
            EnsureSetup();
        }

        private void Start()
        {
            if (settings.playAutomatically && m_Loaded) m_Playing = true;
        }

        private void EnsureSetup()
        {
            if (m_SetupDone) return;
            m_SetupDone = true;
            GAFClipTicker.Register(this);
            initialize(m_Asset, m_TimelineID);
            reload();
        }

        public void initialize(GAFAnimationAsset gafAsset, int timelineId)
        {
            m_SetupDone = true;
            GAFClipTicker.Register(this);
            if (gafAsset == null)
            {
                gafAsset = GAFAnimationAsset.Placeholder(name);
                timelineId = 0;
            }
            m_Asset = gafAsset;
            m_TimelineID = timelineId;
            m_Initialized = true;
        }

        public void clear(bool destroyChildren)
        {
            m_Initialized = false;
            m_Loaded = false;
            m_Playing = false;
        }

        /// <summary>Loads the timeline: back to the default sequence, first frame.</summary>
        public void reload()
        {
            if (!m_Initialized) initialize(m_Asset, m_TimelineID);
            m_Loaded = true;
            m_SequenceIndex = 0;
            m_Frame = currentSequence.startFrame;
            m_Elapsed = 0f;
        }

        public void setColorAndOffset(Color color, Vector4 offset)
        {
            settings.animationColorMultiplier = color;
            settings.animationColorOffset = offset;
        }

        public void play()
        {
            EnsureSetup();
            GAFSequenceData sequence = currentSequence;
            if (!m_Playing && settings.wrapMode == GAFWrapMode.Once && m_Frame >= sequence.endFrame) m_Frame = sequence.startFrame;
            m_Playing = true;
        }

        public void pause()
        {
            m_Playing = false;
        }

        public void gotoAndStop(uint frameNumber)
        {
            EnsureSetup();
            m_Frame = ClampFrame(frameNumber);
            m_Playing = false;
            m_Elapsed = 0f;
        }

        public void gotoAndPlay(uint frameNumber)
        {
            EnsureSetup();
            m_Frame = ClampFrame(frameNumber);
            m_Playing = true;
            m_Elapsed = 0f;
        }

        /// <summary>Plays (or shows) the named sequence from its first frame; an unknown name is ignored with a warning.</summary>
        public void setSequence(string sequenceName, bool playImmediately)
        {
            EnsureSetup();
            uint index = sequenceNameToIndex(sequenceName);
            if (index == uint.MaxValue)
            {
                if (!m_Asset.isPlaceholder)
                {
                    Debug.LogWarning("GAF clip '" + name + "' has no sequence named '" + sequenceName + "'.");
                    return;
                }
                Sequences().Add(new GAFSequenceData { name = sequenceName, startFrame = 1, endFrame = 1 });
                index = (uint)(Sequences().Count - 1);
            }
            m_SequenceIndex = (int)index;
            m_Frame = currentSequence.startFrame;
            m_Elapsed = 0f;
            m_Playing = playImmediately;
        }

        public void setDefaultSequence(bool playImmediately)
        {
            EnsureSetup();
            m_SequenceIndex = 0;
            m_Frame = currentSequence.startFrame;
            m_Elapsed = 0f;
            m_Playing = playImmediately;
        }

        public uint getCurrentSequenceIndex()
        {
            EnsureSetup();
            return (uint)m_SequenceIndex;
        }

        public string sequenceIndexToName(uint index)
        {
            List<GAFSequenceData> sequences = Sequences();
            return index < sequences.Count ? sequences[(int)index].name : null;
        }

        /// <summary>The index of the named sequence, or uint.MaxValue.</summary>
        public uint sequenceNameToIndex(string sequenceName)
        {
            List<GAFSequenceData> sequences = Sequences();
            for (int i = 0; i < sequences.Count; i++)
            {
                if (sequences[i].name == sequenceName) return (uint)i;
            }
            return uint.MaxValue;
        }

        public uint getFramesCount()
        {
            EnsureSetup();
            GAFTimelineData timeline = m_Asset.getTimeline(m_TimelineID);
            return timeline == null ? 1u : Math.Max(1u, timeline.framesCount);
        }

        public float duration()
        {
            return getFramesCount() / Fps;
        }

        private float Fps
        {
            get { return m_Asset != null && m_Asset.fps > 0f ? m_Asset.fps : 30f; }
        }

        private List<GAFSequenceData> Sequences()
        {
            EnsureSetup();
            return m_Asset.getSequences(m_TimelineID);
        }

        private uint ClampFrame(uint frameNumber)
        {
            uint count = getFramesCount();
            if (frameNumber < 1) return 1;
            return frameNumber > count ? count : frameNumber;
        }

        /// <summary>Moves on by the frames that fit in <paramref name="deltaTime"/>.</summary>
        internal void Advance(float deltaTime)
        {
            if (!m_Playing || !m_Loaded) return;
            float frameTime = 1f / Fps;
            m_Elapsed += deltaTime;
            while (m_Playing && m_Elapsed >= frameTime)
            {
                m_Elapsed -= frameTime;
                GAFSequenceData sequence = currentSequence;
                if (m_Frame < sequence.endFrame)
                {
                    m_Frame++;
                }
                else if (settings.wrapMode == GAFWrapMode.Loop)
                {
                    m_Frame = sequence.startFrame;
                }
                else
                {
                    m_Playing = false;
                    m_Elapsed = 0f;
                    if (on_stop_play != null) on_stop_play(this);
                }
            }
        }
    }
}

namespace GAFInternal.Utils
{
    /// <summary>Advances every live, active clip on each FrameDriver.Tick; forgets them all on FrameDriver.ResetDone.</summary>
    internal static class GAFClipTicker
    {
        private static readonly List<GAFInternal.Core.GAFBaseClip> clips = new List<GAFInternal.Core.GAFBaseClip>();

        static GAFClipTicker()
        {
            FrameDriver.Tick += Tick;
            FrameDriver.ResetDone += clips.Clear;
        }

        internal static void Register(GAFInternal.Core.GAFBaseClip clip)
        {
            if (!clips.Contains(clip)) clips.Add(clip);
        }

        private static void Tick(float deltaTime)
        {
            foreach (GAFInternal.Core.GAFBaseClip clip in clips.ToArray())
            {
                if (clip == null)
                {
                    clips.Remove(clip);
                    continue;
                }
                if (!clip.isActiveAndEnabled) continue;
                try
                {
                    clip.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace GAF.Core
{
    /// <summary>A GAF movie clip (pets).</summary>
    public class GAFMovieClip : GAFInternal.Core.GAFBaseClip
    {
    }

    /// <summary>A baked GAF movie clip (logos, eggs, skins, droppings).</summary>
    public class GAFBakedMovieClip : GAFInternal.Core.GAFBaseClip
    {
    }
}
