namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// The string forms of the localisation in _: "Retry".GetString(), "Retry"._() and
    /// "Retry".Localize() all give _.GetString("Retry").
    /// </summary>
    public static class RichLocalization
    {
        public static string GetString(this string key)
        {
            return Util._.GetString(key);
        }

        public static string _(this string key)
        {
            return Util._.GetString(key);
        }

        public static string Localize(this string key)
        {
            return Util._.GetString(key);
        }
    }
}
