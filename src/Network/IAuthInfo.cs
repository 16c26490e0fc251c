namespace Network
{
    /// <summary>
    /// 認証情報インターフェース
    /// </summary>
    public interface IAuthInfo
    {
        /// <summary>
        /// トークン（ユーザー認証で使用）
        /// </summary>
        string token { get; }
    }
}
