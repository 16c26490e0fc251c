using GameEnum;

namespace Network
{
    /// <summary>
    /// ストーリー情報インターフェース
    /// </summary>
    public interface IStoryInfo
    {
        /// <summary>
        /// ストーリーID
        /// </summary>
        string storyId { get; }

        /// <summary>
        /// ストーリータイトル
        /// </summary>
        string title { get; }

        /// <summary>
        /// ストーリー概要
        /// </summary>
        string description { get; }

        /// <summary>
        /// ストーリータイプ
        /// </summary>
        StoryType type { get; }
    }
}
