// Stand-in for UnityEngine's PlayerPrefs (Unity engine, not available here): small values kept by key
// across runs, in the file "PlayerPrefs.txt" under Application.persistentDataPath. The file is read on
// first use and written on every change; one line per key: type, key and value, tab-separated, with
// '%', tab and line breaks escaped as %25, %09, %0A, %0D.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;
        }

        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Write();
        }

        /// <summary>Writes the values (every change is written already).</summary>
        public static void Save()
        {
            if (s_values != null) Write();
        }

        // Drops the loaded values so the next use reads the file again (a new persistent folder, EngineHost.Reset).
        internal static void Forget() { s_values = null; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null) s_values = Load();
                return s_values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }

        static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return values;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else values[key] = value;
            }
            return values;
        }

        static void Write()
        {
            var lines = new List<string>();
            foreach (var pair in s_values)
            {
                string type = pair.Value is int ? "i" : "s";
                lines.Add(type + "\t" + Escape(pair.Key) + "\t" + Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
            }
            File.WriteAllLines(FilePath, lines);
        }

        static string Escape(string s)
        {
            return s.Replace("%", "%25").Replace("\t", "%09").Replace("\n", "%0A").Replace("\r", "%0D");
        }

        static string Unescape(string s)
        {
            return s.Replace("%0D", "\r").Replace("%0A", "\n").Replace("%09", "\t").Replace("%25", "%");
        }
    }
}
