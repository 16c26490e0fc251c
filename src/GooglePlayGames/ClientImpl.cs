namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    /// <summary>
    /// Internal Interface for all supported Play Games Operations.
    /// </summary>
    interface IClientImpl
    {
        /// <summary>
        /// Builds the configuration for the current platform; each implementing class decides what
        /// goes into it.
        /// </summary>
        PlatformConfiguration CreatePlatformConfiguration();

        /// <param name="playerId">Player identifier.</param>
        /// <param name="reset">Whether to get new tokens.</param>
        TokenClient CreateTokenClient(string playerId, bool reset);

        /// <summary>
        /// Results arrive through the callback with a status code rather than as a return value, so
        /// callers must check the status before using the stats.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);
    }

    /// <summary>
    /// Reports progress of an action.
    /// </summary>
    /// <param name="id">Identifier to which to report Progress.</param>
    /// <param name="progress">Progress value.</param>
    /// <param name="callback">The callback that will be executed when reporting of the
    /// progress has succeeded or failed.</param>
    delegate void ReportProgress(
            string id, double progress, System.Action<bool> callback);
}
