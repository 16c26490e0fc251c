using GameEnum;

namespace Network
{
    /// <summary>
    /// SG2.フレンドカード情報インターフェース
    /// </summary>
    public interface IFriendCardInfo
    {
        /// <summary>
        /// 属性
        /// </summary>
        Attribute attribute { get; }

        /// <summary>
        /// カードID
        /// </summary>
        string cardId { get; }

        /// <summary>
        /// レアリティ
        /// </summary>
        int rarity { get; }

        /// <summary>
        /// カードタイプ
        /// </summary>
        CardType type { get; }

        /// <summary>
        /// フレンドユーザーカードID
        /// </summary>
        string userCardId { get; }

        /// <summary>
        /// 現在のフェイズ
        /// </summary>
        int phase { get; }

        /// <summary>
        /// このフェイズのレベル
        /// </summary>
        int level { get; }

        /// <summary>
        /// スキルレベル
        /// </summary>
        System.Collections.Generic.List<int> skillLevels { get; }
    }
}
