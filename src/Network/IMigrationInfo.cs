namespace Network
{
    /// <summary>
    /// 引き継ぎ情報インターフェース
    /// </summary>
    public interface IMigrationInfo
    {
        /// <summary>
        /// 引き継ぎトークン
        /// </summary>
        string migrationToken { get; }
    }
}
