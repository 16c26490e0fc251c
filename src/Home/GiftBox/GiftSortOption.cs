/*
 * Holds the gift list's sort and filter choice: a sort type, a gift type, and two bit-flag sets of
 * selected card and ability rarities. Both constructors start with every rarity bit set. The two
 * Convert methods turn the flag sets into the forms a caller can pass on: card rarities as plain
 * numbers and ability rarities as enum names.
 */
namespace Home.GiftBox
{
    using System.Collections.Generic;

    //リスト並べ替えの情報クラス
    public class GiftSortOption
    {
        [System.Flags]
        public enum CardRarity
        {
            /// <summary>
            /// Card bits start at 1 &lt;&lt; 1, not 1 &lt;&lt; 0, so a flag's bit position equals
            /// its rarity number: RARE1 is 2 (bit 1) and RARE4 is 16 (bit 4).
            /// </summary>
            RARE1 = 1 << 1,
            RARE2 = 1 << 2,
            RARE3 = 1 << 3,
            RARE4 = 1 << 4
        }

        [System.Flags]
        public enum AbilityRarity
        {
            N = 1 << 0,
            HN = 1 << 1,
            R = 1 << 2,
            HR = 1 << 3,
            SR = 1 << 4,
            SSR = 1 << 5
        }

        public GameEnum.GiftSortType giftSortType;
        public GameEnum.GiftType giftType;
        public CardRarity cardRarities;
        public AbilityRarity abilityRarities;

        public GiftSortOption(GameEnum.GiftSortType giftSortType, GameEnum.GiftType giftType)
        {
            this.giftSortType = giftSortType;
            this.giftType = giftType;
            this.cardRarities = CardRarity.RARE1 | CardRarity.RARE2 | CardRarity.RARE3 | CardRarity.RARE4;
            this.abilityRarities = AbilityRarity.N | AbilityRarity.HN | AbilityRarity.R | AbilityRarity.HR | AbilityRarity.SR | AbilityRarity.SSR;
        }
        
        public GiftSortOption()
        {
            giftType = GameEnum.GiftType.ALL;
            giftSortType = GameEnum.GiftSortType.NEW;
            cardRarities = CardRarity.RARE1 | CardRarity.RARE2 | CardRarity.RARE3 | CardRarity.RARE4;
            abilityRarities = AbilityRarity.N | AbilityRarity.HN | AbilityRarity.R | AbilityRarity.HR | AbilityRarity.SR | AbilityRarity.SSR;
        }

        /// <summary>
        /// 現在選択しているカードのレアリティを数値で返すメソッド.
        /// </summary>
        /// <returns>The card rarities to list.</returns>
        public List<int> ConvertCardRaritiesToList()
        {
            // With no rarity selected this returns null, not an empty list, so callers must check
            // for null.
            if(cardRarities == 0)
            {
                return null;
            }

            System.Array keys = System.Enum.GetValues(typeof(CardRarity));
            List<int> rarityList = new List<int>();
            var sortKey = (int)cardRarities;

            // The loop tests bits 1 up to the enum's member count (4), which matches the card
            // shift scheme. Example: cardRarities = RARE1 | RARE3 = 10 sets bits 1 and 3 and gives
            // [1, 3].
            for(int i = 1; i < keys.Length + 1; i++)
            {
                if(((sortKey >> i) & 0x1) != 0)
                {
                    rarityList.Add(i);
                }
            }

            return rarityList;
        }

        /// <summary>
        /// 現在選択しているアビリティのレアリティを返すメソッド.
        /// </summary>
        /// <returns>The ability rarities to list.</returns>
        public string[] ConvertAbilityRaritiesToList()
        {
            if (abilityRarities == 0)
            {
                return null;
            }

            System.Array keys = System.Enum.GetValues(typeof(AbilityRarity));
            List<string> rarityList = new List<string>();
            var sortKey = (int)abilityRarities;

            // Enum.GetValues returns members in ascending value order, so names come out from N to
            // SSR. Example: R | SR = 20 matches only those two keys and gives ["R", "SR"].
            for (int i = 0; i < keys.Length; i++)
            {
                int keyValue = (int)keys.GetValue(i);
                if ((keyValue & sortKey) != 0)
                {
                    rarityList.Add(keys.GetValue(i).ToString());
                }
            }

            return rarityList.ToArray();
        }
    }
}
