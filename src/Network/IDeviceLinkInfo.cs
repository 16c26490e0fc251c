namespace Network
{
    /// <summary>
    /// デバイスリンク情報
    /// </summary>
    public interface IDeviceLinkInfo
    {
        /// <summary>
        /// アカウント識別ID
        /// </summary>
        string id { get; }

        /// <summary>
        /// アカウント識別パスワード
        /// </summary>
        string password { get; }
    }
}
