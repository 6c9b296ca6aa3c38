namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Starting position when loading leaderboard scores.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        TopScores = 1,
        PlayerCentered = 2
    }
}
