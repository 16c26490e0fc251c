namespace Network
{
    /// <summary>
    /// ユーザーストーリー情報インターフェース
    /// </summary>
    public interface IUserStoryInfo
    {
        /// <summary>
        /// ストーリーユーザーID
        /// </summary>
        string storyId { get; }

        /// <summary>
        /// ストーリー未読フラグ
        /// </summary>
        bool isNewStory { get; }
    }
}
