namespace Network
{
    /// <summary>
    /// SG2.フレンド情報インターフェース
    /// </summary>
    public interface IFriendInfo
    {
        /// <summary>
        /// フレンドユーザー情報
        /// </summary>
        IFriendUserInfo friendUser { get; }

        /// <summary>
        /// フレンドカード情報
        /// </summary>
        IFriendCardInfo friendCard { get; }
    }
}
