// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath so
// saved progress survives a restart; changes reach the file on Save, as in Unity.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = "s" + value; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        /// <summary>
        /// Forgets what is in memory, so the next read comes from the file again.
        /// </summary>
        internal static void Unload() { values = null; }
    }
}
