using System;

namespace ObvaRix.Mars.Engine.Utils
{
    public static class Time
    {
        /// <summary>
        /// Epoch time in milliseconds, the unit of every CreatedAt and delay in the models.
        /// </summary>
        public static long UnixTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
