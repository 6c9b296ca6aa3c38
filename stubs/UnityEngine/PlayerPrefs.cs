// Part of the Unity engine stand-in: UnityEngine.PlayerPrefs, the player's saved settings. They are kept in
// memory; when the PLAYER_PREFS environment variable names a file, they are read from it at first use and
// written to it by Save (and on Quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYER_PREFS");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    var path = FilePath;
                    values = !string.IsNullOrEmpty(path) && File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }

                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Unlike Unity, which always persists, Save here writes only when PLAYER_PREFS names a
        /// file; otherwise settings last only for the process.
        /// </summary>
        public static void Save()
        {
            var path = FilePath;
            if (!string.IsNullOrEmpty(path) && values != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }
    }
}
