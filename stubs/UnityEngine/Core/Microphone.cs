// Stand-in for the Unity engine: Microphone. There is no recording device here unless a test plugs one in (Connect) with the samples it hears; a recording then fills its clip with them and its position moves with Time. Not the real engine (see README.md).
namespace UnityEngine
{
    public static class Microphone
    {
        static string s_Device;
        static float[] s_Samples;
        static AudioClip s_Clip;
        static float s_StartTime;
        static bool s_Loop;

        static Microphone()
        {
            FrameDriver.ResetDone += Disconnect;
        }

        /// <summary>
        /// Plugs in a device named name that hears samples (mono, played at the recording's rate,
        /// then silence). FrameDriver.Reset unplugs it.
        /// </summary>
        public static void Connect(string name, float[] samples)
        {
            s_Device = name;
            s_Samples = samples;
        }

        public static void Disconnect()
        {
            s_Device = null;
            s_Samples = null;
            s_Clip = null;
        }

        public static string[] devices { get { return s_Device == null ? new string[0] : new[] { s_Device }; } }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            int f = frequency > 0 ? frequency : 44100;
            AudioClip clip = AudioClip.Create("Microphone", lengthSec * f, 1, f, false);
            if (s_Device != null)
            {
                if (s_Samples != null) clip.SetData(s_Samples, 0);
                s_Clip = clip;
                s_StartTime = Time.time;
                s_Loop = loop;
            }
            return clip;
        }

        // Samples recorded so far: time since Start at the clip's rate, up to the clip's end (or around it when looping).
        public static int GetPosition(string deviceName)
        {
            if (s_Clip == null) return 0;
            int position = (int)((Time.time - s_StartTime) * s_Clip.frequency);
            return s_Loop ? position % s_Clip.samples : Mathf.Min(position, s_Clip.samples);
        }

        public static void End(string deviceName)
        {
            s_Clip = null;
        }

        public static bool IsRecording(string deviceName)
        {
            return s_Clip != null && (s_Loop || GetPosition(deviceName) < s_Clip.samples);
        }
    }
}
