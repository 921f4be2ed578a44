// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in memory, saved as JSON in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store sStore;
        private static string sFolder;

        private static string FilePath
        {
            get { return Path.Combine(sFolder, "PlayerPrefs.json"); }
        }

        // Reads the file again whenever the data folder changes.
        private static Store Prefs
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (sStore == null || folder != sFolder)
                {
                    sFolder = folder;
                    sStore = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return sStore;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Prefs.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Prefs.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Prefs.Ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Prefs.Strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Prefs.Ints.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Prefs.Ints.Remove(key);
            Prefs.Strings.Remove(key);
        }

        public static void DeleteAll()
        {
            sStore = Prefs;
            sStore.Ints.Clear();
            sStore.Strings.Clear();
        }

        /// <summary>
        /// The file is written only by this call, while Unity also saves prefs when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            Store store = Prefs;
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }
    }
}
