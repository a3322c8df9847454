// Stand-in for the Unity engine (not the engine): PlayerPrefs kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        /// <summary>
        /// Reset has no Unity counterpart: it drops the cached values, so the next access rereads
        /// the file and any unsaved changes are lost.
        /// </summary>
        internal static void Reset() => values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string key = Unescape(p[0]), raw = Unescape(p[2]);
                        values[key] = p[1] == "i" ? int.Parse(raw, CultureInfo.InvariantCulture)
                            : p[1] == "f" ? float.Parse(raw, CultureInfo.InvariantCulture) : (object)raw;
                    }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv =>
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string raw = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                return Escape(kv.Key) + "\t" + type + "\t" + Escape(raw);
            }));
        }
    }
}
