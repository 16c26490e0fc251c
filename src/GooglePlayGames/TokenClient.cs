namespace GooglePlayGames
{
    using System;

    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Interface for performing token operations.
    /// </summary>
    interface TokenClient
    {
        /// <summary>
        /// Get the email address associated with the currently logged in account.
        /// </summary>
        string GetEmail();

        /// <summary>
        /// Asynchronously gets the email associated with the currently logged in account.
        /// </summary>
        void GetEmail(Action<CommonStatusCodes, string> callback);

        /// <summary>
        /// Retrieves an access token.
        /// </summary>
        /// <returns>The access token.</returns>
        string GetAccessToken();

        /// <summary>
        /// Unlike the other token calls, this returns nothing directly; the token is only delivered
        /// through the callback, so callers must wait for it.
        /// </summary>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        /// <summary>
        /// Set the rationale for needing access to the accounts.
        /// </summary>
        /// <param name="rationale">Why this app needs the ability to see accounts.</param>
        void SetRationale(string rationale);
    }
}
