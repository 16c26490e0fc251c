namespace Network
{
    /// <summary>
    /// UserIdハッシュインターフェース
    /// </summary>
    /// <remarks>
    /// IPC用
    /// </remarks>
    public interface IUserIdHash
    {
        /// <summary>
        /// ハッシュ値
        /// </summary>
        string uid { get; }
    }
}
