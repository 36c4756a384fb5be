// Stand-in for the Plugin.Settings library (Plugin.Settings, Plugin.Settings.Abstractions):
// CrossSettings.Current keeps every value as a string in one JSON file, written on each change.
// The file is named by the environment variable S360_SETTINGS_FILE, else it is
// LocalApplicationData/PluginSettings/settings.json. Xamarin.Essentials' SecureStorage and
// VersionTracking stand-ins keep their values in the same file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        void AddOrUpdateValue(string key, bool value);
        void AddOrUpdateValue(string key, string value);
        void AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsFile();
    }

    internal class SettingsFile : ISettings
    {
        static readonly object gate = new object();
        static string loadedPath;
        static Dictionary<string, string> values;

        // The file is read again when the environment variable names another file.
        static Dictionary<string, string> Values()
        {
            string path = Environment.GetEnvironmentVariable("S360_SETTINGS_FILE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PluginSettings", "settings.json");
            }
            if (path != loadedPath)
            {
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                loadedPath = path;
            }
            return values;
        }

        internal static string Get(string key)
        {
            lock (gate)
            {
                return Values().TryGetValue(key, out string value) ? value : null;
            }
        }

        // A null value removes the key. Returns whether the key was there before.
        internal static bool Set(string key, string value)
        {
            lock (gate)
            {
                Dictionary<string, string> all = Values();
                bool existed = all.Remove(key);
                if (value != null)
                {
                    all[key] = value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
                File.WriteAllText(loadedPath, JsonSerializer.Serialize(all));
                return existed;
            }
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return bool.TryParse(Get(key), out bool value) ? value : defaultValue;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Get(key) ?? defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        public void AddOrUpdateValue(string key, bool value)
        {
            Set(key, value.ToString());
        }

        public void AddOrUpdateValue(string key, string value)
        {
            Set(key, value);
        }

        public void AddOrUpdateValue(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
