// Part of the Unity engine stand-in: UnityEngine.QualitySettings, the project's quality levels by name (as
// its quality settings file holds them: Fast, Normal and Improved for Android and for Apple) and the one in
// use, Normal (Android) at the start.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 1;

        public static string[] names => new[]
        {
            "Fast (Android)", "Normal (Android)", "Improved (Android)", "Fast (Apple)", "Normal (Apple)", "Improved (Apple)"
        };

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }
}
