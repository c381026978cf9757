// Stand-in for the GAF animation plug-in (GAFInternal.Assets, GAFInternal.Data): the animation asset, its timelines and their sequences (frame ranges). Not the real library (see README.md).
using System;
using System.Collections.Generic;
using GAFInternal.Data;
using UnityEngine;

namespace GAFInternal.Data
{
    /// <summary>A named frame range of a timeline; frames count from 1, both ends included.</summary>
    [Serializable]
    public class GAFSequenceData
    {
        public string name;
        public uint startFrame;
        public uint endFrame;
    }

    /// <summary>One timeline of an asset: its symbol name, its frame count and its sequences.</summary>
    [Serializable]
    public class GAFTimelineData
    {
        public uint id;
        public string linkageName;
        public uint framesCount = 1;
        public List<GAFSequenceData> sequences = new List<GAFSequenceData>();
    }
}

namespace GAFInternal.Assets
{
    /// <summary>
    /// The data of a converted Flash animation. The host or a test fills <see cref="timelines"/> and
    /// <see cref="fps"/>; a clip without an asset gets a one-frame placeholder (see GAFBaseClip).
    /// Each timeline has a "Default" sequence over all its frames, listed first.
    /// </summary>
    public class GAFAnimationAsset : ScriptableObject
    {
        public float fps = 30f;
        public List<GAFTimelineData> timelines = new List<GAFTimelineData>();

        // Placeholder assets take any sequence name asked for (as a one-frame sequence).
        internal bool isPlaceholder;

        public GAFTimelineData getTimeline(int timelineId)
        {
            foreach (GAFTimelineData timeline in timelines)
            {
                if (timeline.id == timelineId) return timeline;
            }
            return null;
        }

        public List<GAFTimelineData> getTimelines()
        {
            return timelines;
        }

        public List<GAFSequenceData> getSequences(int timelineId)
        {
            GAFTimelineData timeline = getTimeline(timelineId);
            if (timeline == null) return new List<GAFSequenceData>();
            if (timeline.sequences.Count == 0 || timeline.sequences[0].name != DefaultSequenceName)
            {
                timeline.sequences.Insert(0, new GAFSequenceData { name = DefaultSequenceName, startFrame = 1, endFrame = Math.Max(1u, timeline.framesCount) });
            }
            return timeline.sequences;
        }

        internal const string DefaultSequenceName = "Default";

        internal static GAFAnimationAsset Placeholder(string name)
        {
            GAFAnimationAsset asset = CreateInstance<GAFAnimationAsset>();
            asset.name = name;
            asset.isPlaceholder = true;
            asset.timelines.Add(new GAFTimelineData { id = 0, linkageName = "rootTimeline", framesCount = 1 });
            return asset;
        }
    }
}
