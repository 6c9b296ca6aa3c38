/*
 * Maps Unity quality levels, whose names carry a platform suffix such as "Normal (Android)", to
 * the plain names Fast, Normal and Improved and back again.
 */
using System;
using UnityEngine;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Util.RichUnity;

namespace ObvaRix.Mars.Settings
{
    public static class Quality
    {
        private const string AndroidSuffix = "(Android)";
        private const string AppleSuffix = "(Apple)";

        public const string Fast = "Fast";
        public const string Normal = "Normal";
        public const string Improved = "Improved";

        public static string Current
        {
            get
            {
                string name = GetNameByIndex(QualitySettings.GetQualityLevel());
                // Removing the suffix and trimming turns "Normal (Apple)" into "Normal"; a level
                // past the end of the names array gives an empty string.
                return name.Replace(GetSuffix(), string.Empty).Trim();
            }
            set {
                // The lookup needs the exact name, so the single space before the suffix must
                // match the names set up in Unity's quality settings.
                string nameMod = value + " " + GetSuffix();
                QualitySettings.SetQualityLevel(GetIndexByName(nameMod));
            }
        }

        private static int GetIndexByName(string name)
        {
            return Array.FindIndex(QualitySettings.names, setting => setting == name);
        }

        private static string GetNameByIndex(int index)
        {
            string[] names = QualitySettings.names;
            return names.Length > index ? names[index] : string.Empty;
        }

        private static string GetSuffix()
        {
            return IsApple() ? AppleSuffix : AndroidSuffix;
        }
    }
}
