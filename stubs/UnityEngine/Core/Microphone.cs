// Stand-in for the Unity engine: Microphone. There is no recording device here: no devices, and a started recording is a silent clip. Not the real engine (see README.md).
namespace UnityEngine
{
    public static class Microphone
    {
        public static string[] devices { get { return new string[0]; } }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            int f = frequency > 0 ? frequency : 44100;
            return AudioClip.Create("Microphone", lengthSec * f, 1, f, false);
        }

        public static int GetPosition(string deviceName)
        {
            return 0;
        }

        public static void End(string deviceName) { }

        public static bool IsRecording(string deviceName)
        {
            return false;
        }
    }
}
