// Stand-in for the Unity engine's PlayerPrefs (kept in playerprefs.json under Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        // Called when the data path changes: the next use reads the file again.
        internal static void Unload() { store = null; }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null;
                    if (store == null) store = new Store();
                }
                return store;
            }
        }

        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
