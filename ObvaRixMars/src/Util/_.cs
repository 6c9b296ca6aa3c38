namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// Localisation. The game holds no catalogue of translations, so a key, which is the English
    /// text, stands for itself.
    /// </summary>
    public static class _
    {
        public static string GetString(string key)
        {
            return key;
        }
    }
}
