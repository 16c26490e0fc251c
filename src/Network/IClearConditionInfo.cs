namespace Network
{
    /// <summary>
    /// クリア条件情報インターフェース
    /// </summary>
    public interface IClearConditionInfo
    {
        /// <summary>
        /// クリア条件ID
        /// </summary>
        string id { get; }

        /// <summary>
        /// クリア条件文
        /// </summary>
        string contents { get; }
    }
}
