namespace Network
{
    /// <summary>
    /// アカウント引き継ぎ情報
    /// </summary>
    public interface IAccountMigrationInfo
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
