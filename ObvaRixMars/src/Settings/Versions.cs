/*
 * Holds the build version label as a compile-time string constant.
 */
namespace ObvaRix.Mars.Settings
{
    public static class Versions
    {
        public const string Generated = "0.11.0-110 (Android)";
    }
}
