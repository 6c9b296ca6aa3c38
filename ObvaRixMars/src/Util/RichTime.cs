using System;

namespace ObvaRix.Mars.Util
{
    public static class RichTime
    {
        /// <summary>
        /// Epoch time in milliseconds, the same clock as the engine's.
        /// </summary>
        public static long UnixTime()
        {
            return Engine.Utils.Time.UnixTime();
        }

        /// <summary>
        /// Whole minutes and seconds, "62:05" for an hour, two minutes and five seconds.
        /// </summary>
        public static string mmss(this TimeSpan time)
        {
            return $"{(int) time.TotalMinutes:00}:{time.Seconds:00}";
        }

        /// <summary>
        /// Whole seconds.
        /// </summary>
        public static string ss(this TimeSpan time)
        {
            return ((int) time.TotalSeconds).ToString();
        }
    }
}
