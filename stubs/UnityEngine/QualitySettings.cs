// Part of the Unity engine stand-in: UnityEngine.QualitySettings, the player's quality levels by name and
// the one in use.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = names.Length - 1;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }
}
