namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// This signature of a callback method gets called when an <see cref="Invitation"/> is received.
    /// </summary>
    /// <param name="invitation">The invitation received.</param>
    /// <param name="shouldAutoAccept">Whether or not the game should automatically accept the invitation.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
