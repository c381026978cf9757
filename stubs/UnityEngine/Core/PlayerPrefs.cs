// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath. Not the real engine (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // Loaded on first use and again whenever persistentDataPath changes; every change is written at once.
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, object> s_Values;
        static string s_LoadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values == null || s_LoadedFrom != path)
                {
                    s_Values = new Dictionary<string, object>();
                    s_LoadedFrom = path;
                    if (File.Exists(path))
                    {
                        JObject o = JObject.Parse(File.ReadAllText(path));
                        foreach (JProperty p in o.Properties())
                        {
                            if (p.Value.Type == JTokenType.Integer) s_Values[p.Name] = p.Value.Value<int>();
                            else if (p.Value.Type == JTokenType.Float) s_Values[p.Name] = p.Value.Value<float>();
                            else s_Values[p.Name] = p.Value.Value<string>();
                        }
                    }
                }
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Here every set rewrites the whole file at once. Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        internal static void Reset()
        {
            s_Values = null;
        }

        public static void Save()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                if (kv.Value is int) o[kv.Key] = (int)kv.Value;
                else if (kv.Value is float) o[kv.Key] = (double)(float)kv.Value;
                else o[kv.Key] = (string)kv.Value;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }
    }
}
