/*
 * Writes a clip as a 44-byte RIFF header followed by its samples. Each float sample is clamped to
 * -1..1 and scaled to a short. Save returns false only for a null clip.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes an AudioClip as a 16-bit PCM WAV file under Application.persistentDataPath.
/// </summary>
public static class SavWav
{
    const int HeaderSize = 44;

    /// <summary>
    /// Saves the clip's samples to persistentDataPath/filename (".wav" is added when missing).
    /// </summary>
    public static bool Save(string filename, AudioClip clip)
    {
        if (clip == null)
        {
            return false;
        }

        if (!filename.ToLower().EndsWith(".wav"))
        {
            filename += ".wav";
        }

        string filepath = Path.Combine(Application.persistentDataPath, filename);
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));

        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        // Two bytes per sample. For example, one second of stereo at 44100 Hz is 88200 samples,
        // which is 176400 bytes.
        int dataSize = samples.Length * 2;
        using (var writer = new BinaryWriter(File.Create(filepath)))
        {
            writer.Write(new[] { 'R', 'I', 'F', 'F' });
            // The RIFF size leaves out the 8 bytes of "RIFF" and of this field itself: 36 plus the
            // data size.
            writer.Write(HeaderSize - 8 + dataSize);
            writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)clip.channels);
            writer.Write(clip.frequency);
            // The byte rate, then the block align, both for 2 bytes per channel sample.
            writer.Write(clip.frequency * clip.channels * 2);
            writer.Write((short)(clip.channels * 2));
            writer.Write((short)16);
            writer.Write(new[] { 'd', 'a', 't', 'a' });
            writer.Write(dataSize);

            foreach (float sample in samples)
            {
                writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
            }
        }

        return true;
    }
}
