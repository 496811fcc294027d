// Stand-in for UnityEngine.PlayerPrefs: typed values kept in a file of the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static bool dirty;

        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, object> prefs
        {
            get
            {
                if (values == null) load();
                return values;
            }
        }

        // one line a value: type, key and value, tab-separated, with tabs, newlines and backslashes escaped
        internal static void load()
        {
            // Reloading drops every value set since the last Save; UnityEngine.PlayerPrefs has no
            // reload, and its unsaved values stay in memory until the app quits, when Unity writes
            // them.
            values = new Dictionary<string, object>();
            dirty = false;
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var cols = line.Split('\t');
                if (cols.Length != 3) continue;
                string key = unescape(cols[1]), v = unescape(cols[2]);
                if (cols[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (cols[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[key] = v;
            }
        }

        internal static void flush()
        {
            if (dirty) Save();
        }

        public static void Save()
        {
            dirty = false;
            File.WriteAllLines(file, prefs.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + escape(p.Key) + "\t"
                + escape(string.Format(CultureInfo.InvariantCulture, "{0}", p.Value))));
        }

        static string escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }

        static void set(string key, object value) { prefs[key] = value; dirty = true; }

        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetFloat(string key, float value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value ?? string.Empty); }
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (prefs.Remove(key)) dirty = true; }
        public static void DeleteAll() { prefs.Clear(); dirty = true; }
    }
}
