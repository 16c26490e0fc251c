using GameEnum;

namespace Network
{
    /// <summary>
    /// SG2.フレンドユーザー情報のインターフェース定義
    /// </summary>
    public interface IFriendUserInfo
    {
        /// <summary>
        /// 誕生日
        /// </summary>
        string birthday { get; }

        /// <summary>
        /// 名前
        /// </summary>
        string name { get; }

        /// <summary>
        /// 新規フレンドの場合true
        /// </summary>
        bool isNewFriend { get; }

        /// <summary>
        /// ランク
        /// </summary>
        int rank { get; }

        /// <summary>
        /// お気に入りフラグ
        /// </summary>
        bool isFavorite { get; }

        /// <summary>
        /// ユーザーID
        /// </summary>
        string userId { get; }

        /// <summary>
        /// メッセージ
        /// </summary>
        string message { get; }

        /// <summary>
        /// 最終ログイン時刻
        /// </summary>
        ulong lastLogin { get; }

        /// <summary>
        /// フレンドステータス
        /// </summary>
        FriendStatus friendStatus { get; }

        /// <summary>
        /// ランクテーブルのid
        /// </summary>
        string gradeId { get; }
    }
}
