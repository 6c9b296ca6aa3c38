// Part of the Unity engine stand-in: UnityEngine.Application. The version comes from the APP_VERSION
// environment variable (default "1.0.0"); the platform is this machine's player (Windows, macOS or
// Linux); the language is the current culture's. OpenURL records the address instead of opening it;
// Quit sends OnApplicationQuit to the scripts (once) and saves PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The addresses given to OpenURL, oldest first.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string version => Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0.0";

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "id": return SystemLanguage.Indonesian;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "th": return SystemLanguage.Thai;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        private static bool quitting;

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            if (!quitting)
            {
                quitting = true;
                Lifecycle.Broadcast("OnApplicationQuit");
                PlayerPrefs.Save();
            }
        }
    }
}
