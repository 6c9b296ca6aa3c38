namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Video quality level to request when starting a video capture.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// Unknown is -1, so SD is 0, HD 1, XHD 2 and FullHD 3.
        /// </summary>
        Unknown = -1,
        SD,
        HD,
        XHD,
        FullHD
    };
}
