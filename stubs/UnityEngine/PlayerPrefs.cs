// Stand-in for UnityEngine's PlayerPrefs (the engine is not here): saved in the JSON file PlayerPrefs.json under
// Application.persistentDataPath, written through on every change (so a killed run keeps the save) and read again
// when persistentDataPath changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { WriteIndented = true };
        static Store s_Store;
        static string s_File;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string file = FilePath;
                if (s_Store == null || s_File != file)
                {
                    s_File = file;
                    s_Store = new Store();
                    try
                    {
                        if (File.Exists(file)) s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), s_Json) ?? new Store();
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message); }
                }
                return s_Store;
            }
        }

        static void Write()
        {
            Store data = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            string temp = s_File + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(data, s_Json));
            File.Move(temp, s_File, true);
        }

        static Store Without(string key)
        {
            Store d = Data;
            d.ints.Remove(key); d.strings.Remove(key);
            return d;
        }

        /// <summary>
        /// Unity keeps changes in memory until PlayerPrefs.Save or a normal quit, and it also
        /// stores floats; this stub has no Save and no float entries.
        /// </summary>
        public static void SetInt(string key, int value) { Without(key).ints[key] = value; Write(); }
        public static void SetString(string key, string value) { Without(key).strings[key] = value ?? ""; Write(); }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.ints.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key) { Without(key); Write(); }
        public static void DeleteAll() { Data.ints.Clear(); s_Store.strings.Clear(); Write(); }
    }
}
