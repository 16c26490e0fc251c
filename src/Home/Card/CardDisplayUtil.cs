/*
 * Static helpers for the card screens: reading the user's cards from DalnomexDataManager,
 * filtering and sorting them through a CardSortParameter, and wrapping them as virtual list cells.
 * They also collect the card IDs used in decks and do small layout and experience calculations.
 * The methods keep no state; each reads its arguments or the shared user data on every call. A
 * typical list path is GetUserCards, then FilterAndSortCards, then CreateVirtualCells, with
 * CalcRealCellCount sizing the grid to whole rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Network;
using UnityEngine;

namespace Home.Card
{
    public class CardDisplayUtil
    {
        /// <summary>
        /// Cells per grid row; CalcRealCellCount rounds cell counts up to a multiple of this.
        /// </summary>
        private const int CARD_NUM_PER_LINE = 4;


        /// <summary>
        /// Never returns null: a missing card list becomes an empty read-only list, so callers can
        /// filter and iterate without checking.
        /// </summary>
        public static ReadOnlyCollection<UserCardInfo> GetUserCards()
        {
            var cards = DalnomexDataManager.GetUser().GetUserCards();
            if (cards == null)
            {
                cards = new List<UserCardInfo>().AsReadOnly();
            }
            return cards;
        }

        /// <summary>
        /// Filtering runs before sorting, so the sort only sees cards that passed the filter; the
        /// CardInfo overload keeps the same order.
        /// </summary>
        public static ReadOnlyCollection<UserCardInfo> FilterAndSortCards(ReadOnlyCollection<UserCardInfo> cards, CardSortParameter param)
        {
            return param.Sort(param.Filter(cards));
        }

        public static ReadOnlyCollection<CardInfo> FilterAndSortCards(ReadOnlyCollection<CardInfo> cards, CardSortParameter param)
        {
            return param.Sort(param.Filter(cards));
        }

        public static ReadOnlyCollection<UserCardInfo> FilterCards(ReadOnlyCollection<UserCardInfo> cards, CardSortParameter param)
        {
            return param.Filter(cards);
        }

        public static ReadOnlyCollection<UserCardInfo> SortCards(ReadOnlyCollection<UserCardInfo> cards, CardSortParameter param)
        {
            return param.Sort(cards);
        }

        /// <summary>
        /// Each cell keeps its index in the given collection, so cell order follows the card order
        /// after any sorting.
        /// </summary>
        public static List<TalsaRa.ListVirtualCellBase> CreateVirtualCells(ReadOnlyCollection<UserCardInfo> cards)
        {
            var datas = new List<TalsaRa.ListVirtualCellBase>();

            for (int i = 0; i < cards.Count; i++)
            {
                datas.Add(new CardThumbVirtualCell(i, cards[i]));
            }

            return datas;
        }

        /// <summary>
        /// Unlike the UserCardInfo overload, each cell also records whether the user's album
        /// contains the card, looked up again for every card.
        /// </summary>
        public static List<TalsaRa.ListVirtualCellBase> CreateVirtualCells(ReadOnlyCollection<CardInfo> cards)
        {
            var datas = new List<TalsaRa.ListVirtualCellBase>();

            for (int i = 0; i < cards.Count; i++)
            {
                var card = cards[i];
                datas.Add(new CardThumbVirtualCell(i, card, DalnomexDataManager.GetUser().GetUserAlbum().Contains(card)));
            }

            return datas;
        }

        /// <summary>
        /// デッキに含まれているカードのID値を格納したリストを返します。
        /// </summary>
        /// <returns>2つのIDリストのタプル</returns>
        public static Tuple<List<string>, List<string>> CollectDeckCardIds()
        {
            // The first list gets the main card ID of every deck entry and the second gets every
            // sub card ID; IDs are added once per occurrence, so a card used in several decks
            // appears several times.
            var allCardIdList = new List<string>();
            var subCardIdList = new List<string>();
            var userDecks = DalnomexDataManager.GetUser().GetUserDecks();

            foreach(var deck in userDecks.userDecks.Values)
            {
                foreach(var deckContent in deck.cards)
                {
                    allCardIdList.Add(deckContent.main.id);

                    foreach (var subCard in deckContent.sub)
                    {
                        subCardIdList.Add(subCard.id);
                    }
                }
            }

            return new Tuple<List<string>, List<string>>(allCardIdList, subCardIdList);
        }

        /// <summary>
        /// Returns str unchanged when it is null, empty or at most max characters. Otherwise, with
        /// replace, "abcdefgh" and max 5 give "abcd..", six characters in all; without replace they
        /// give "abcde". With replace, max must be at least 1, because Remove is given max-1.
        /// </summary>
        public static string TruncateString(string str, int max, bool replace = false)
        {
            if (String.IsNullOrEmpty(str) || str.Length <= max)
            {
                return str;
            }

            if(replace){
                return str.Remove(max-1) + "..";
            }
            else{
                return str.Remove(max);
            }
        }

        /// <summary>
        /// Returns maxCount once virtualCount reaches it; otherwise rounds virtualCount up to the
        /// next multiple of CARD_NUM_PER_LINE so the last row is filled. Example: 6 cells with
        /// maxCount 20 tries 6 and 7, then returns 8; 8 stays 8 and 0 stays 0.
        /// </summary>
        public static int CalcRealCellCount(int virtualCount, int maxCount)
        {
            if (virtualCount >= maxCount)
            {
                return maxCount;
            }

            int fullSpace = virtualCount;
            for (int i = 0; i < CARD_NUM_PER_LINE; i++)
            {
                if ((fullSpace + i) % CARD_NUM_PER_LINE == 0)
                {
                    return (fullSpace + i);
                }
            }

            return maxCount;
        }

        /// <summary>
        /// Experience gained from a material card: the minimum experience of its level times a
        /// rarity coefficient, plus a rarity base amount, rounded. Rarities other than 1 to 4 use
        /// the rarity 1 constants, while GetLevelMinMax still gets the original rarity.
        /// </summary>
        public static int CalcGainEnhanceExp(int rarity, int level)
        {
            float materialCoef = 0.0f;
            int initialExp = 0;

            switch(rarity)
            {
                case 1:
                    materialCoef = GameDefine.ENHANCE_CARD_COEFFICIENT_1_MATERIAL_COEFFICIENT;
                    initialExp = GameDefine.ENHANCE_CARD_COEFFICIENT_1_INITIAL_EXP;
                    break;
                case 2:
                    materialCoef = GameDefine.ENHANCE_CARD_COEFFICIENT_2_MATERIAL_COEFFICIENT;
                    initialExp = GameDefine.ENHANCE_CARD_COEFFICIENT_2_INITIAL_EXP;
                    break;
                case 3:
                    materialCoef = GameDefine.ENHANCE_CARD_COEFFICIENT_3_MATERIAL_COEFFICIENT;
                    initialExp = GameDefine.ENHANCE_CARD_COEFFICIENT_3_INITIAL_EXP;
                    break;
                case 4:
                    materialCoef = GameDefine.ENHANCE_CARD_COEFFICIENT_4_MATERIAL_COEFFICIENT;
                    initialExp = GameDefine.ENHANCE_CARD_COEFFICIENT_4_INITIAL_EXP;
                    break;
                default:
                    materialCoef = GameDefine.ENHANCE_CARD_COEFFICIENT_1_MATERIAL_COEFFICIENT;
                    initialExp = GameDefine.ENHANCE_CARD_COEFFICIENT_1_INITIAL_EXP;
                    break;
            }

            return Mathf.RoundToInt(CardExpDefine.GetLevelMinMax(rarity, level).Item1 * materialCoef + initialExp);
        }

    }
}
