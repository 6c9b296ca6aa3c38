namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Collection of leaderboard scores to be loaded.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        Public = 1,
        Social = 2
    }
}
