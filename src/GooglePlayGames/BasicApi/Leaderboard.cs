namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies which scores to return when loading a leaderboard.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Loads the top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Loads scores near the player's score.
        /// </summary>
        PlayerCentered = 2
    }

    /// <summary>
    /// Specifies what collection to return when loading a leaderboard.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Load the public collection
        /// </summary>
        Public = 1,

        /// <summary>
        /// Load the social collection
        /// </summary>
        Social = 2
    }
}
