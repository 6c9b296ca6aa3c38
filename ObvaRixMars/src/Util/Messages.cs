using System.Globalization;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// The localisation's language, chosen at start from the device's language (see Locale).
    /// </summary>
    public static class Messages
    {
        public static CultureInfo Culture { get; private set; } = CultureInfo.InvariantCulture;

        public static void Initialize(CultureInfo culture)
        {
            Culture = culture;
        }
    }
}
