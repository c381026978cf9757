// Stand-in for the Unity engine: Random (seeded pseudo-random numbers). Not the real engine (see README.md).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random();
        static int _seed;

        public static void InitState(int seed)
        {
            _seed = seed;
            // The sequence for a given seed comes from System.Random, so seeded results here
            // differ from those Unity gives for the same seed.
            _rng = new System.Random(seed);
        }

        public static int seed
        {
            get => _seed;
            set => InitState(value);
        }

        // In [0, 1], both ends included.
        public static float value => _rng.Next(0, 16777217) / 16777216f;

        // In [min, max], both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // In [min, max): max is excluded; min is returned when both are equal.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(_rng.NextDouble() * ((long)max - min)));
            return (int)(min - (long)(_rng.NextDouble() * ((long)min - max)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)(_rng.NextDouble() * Math.PI * 2.0);
                float radius = (float)Math.Sqrt(_rng.NextDouble());
                return new Vector2((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = (float)(_rng.NextDouble() * 2.0 - 1.0);
                float angle = (float)(_rng.NextDouble() * Math.PI * 2.0);
                float r = (float)Math.Sqrt(1.0 - z * z);
                return new Vector3((float)Math.Cos(angle) * r, (float)Math.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(_rng.NextDouble(), 1.0 / 3.0);

        public static Quaternion rotation
        {
            get
            {
                Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                return Quaternion.Normalize(q);
            }
        }

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
