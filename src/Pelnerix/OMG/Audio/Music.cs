/*
 * Serializable music settings. A Music names an asset together with its parameter targets. A
 * MusicDefinition picks the music and ambience assets for a state, either fixed or chosen by a
 * parameter's current value.
 */
using System;
using UnityEngine;

namespace Pelnerix.OMG.Audio
{
    [Serializable]
    public class Music
    {
        public string asset;
        public string name;
        public AudioParameterTarget[] paramaterTargets = new AudioParameterTarget[0];
    }

    [Serializable]
    public class MusicDefinition
    {
        public string name;
        public bool dynamic;
        public AudioParameterLink parameter;
        public float[] values = new float[0];
        [FMODUnity.EventRef]
        public string[] musics = new string[1];
        public string[] ambiences = new string[1];

        public void GetAssets(AudioManager manager, out string music, out string ambience)
        {
            if (dynamic)
            {
                music = null;
                ambience = null;

                // values, musics and ambiences are parallel arrays, and the first exact match
                // picks the same index. For example, values [0, 1] with a parameter of 1 give
                // musics[1]. When nothing matches, both outputs are null.
                float currentValue = manager.GetParameterValue(parameter);

                for (int i = 0; i < values.Length; i++)
                {
                    if (currentValue == values[i])
                    {
                        music = musics[i];
                        ambience = ambiences[i];
                        break;
                    }
                }
            }
            else
            {
                music = musics[0];
                ambience = ambiences[0];
            }
        }
    }
}
