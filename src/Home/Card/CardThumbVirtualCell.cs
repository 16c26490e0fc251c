/*
 * Carries the data for one card thumbnail entry: either a user card, or a master card with an
 * ownership flag, set by the two constructors, plus the overlay, mask and collider choices that
 * CardThumbRealCell applies.
 */
using Network;
using TalsaRa;

namespace Home.Card
{
    public class CardThumbVirtualCell : ListVirtualCellBase
    {
        // UserCard
        public UserCardInfo userCard { get; private set; }
        // Card
        public CardInfo card { get; private set; }
        public bool hasCard { get; private set; } // CardInfoの場合はユーザーが取得済みのカードかをもつ

        /// サムネイルオーバーレイ
        public ThumbOverray    overray;

        /// マスクを出すかどうか
        public bool?           isOverrayMask = null;

        /// コライダーが有効か
        public bool isColliderActive = true;

        public CardThumbVirtualCell (int i, UserCardInfo card)
        {
            Index     = i;
            userCard  = card;
        }

        public CardThumbVirtualCell(int i ,CardInfo card, bool hasCard)
        {
            Index    = i;
            this.card = card;
            this.hasCard = hasCard;
        }
    }
}
