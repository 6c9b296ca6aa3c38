namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Video capture overlay state.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Shown is pinned to 1, so Started is 2, Stopped 3 and Dismissed 4. No member is 0.
        /// </summary>
        Unknown = -1,
        Shown = 1, // broadcast only
        Started,
        Stopped,
        Dismissed
    };
}
