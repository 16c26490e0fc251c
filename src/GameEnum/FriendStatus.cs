namespace GameEnum
{
    /// <summary>
    /// The icon name is the lower-cased member name (GameEnumExtend.GetFriendStatusTypeIcon).
    /// </summary>
    public enum FriendStatus
    {
        UNRELATED,
        FOLLOW,
        FOLLOWER,
        FRIEND,
    }
}
