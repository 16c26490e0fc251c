/*
 * Checks whether a user card may be placed into a deck slot. It does this by first collecting the
 * main and sub card ids of the whole deck, then running the checks in a fixed order. The first
 * failing check decides the error: main duplicate, then sub duplicate, then the slot's sub
 * capacity, then (when placing as main) a clash of characters among the mains. Results are wrapped
 * in DeckValidationResult, where a failure carries its ValidationError.
 */
using System.Collections.Generic;
using Network;

namespace Home.Card
{
    /// <summary>
    /// デッキ登録の結果
    /// </summary>
    public class DeckValidationResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        public DeckValidationResult()
        {
            // The success constructor never assigns error, so it keeps its default value, and
            // callers should check result first.
            result = true;
        }
        /// <summary>
        /// 失敗 エラーを指定
        /// </summary>
        public DeckValidationResult(ValidationError error)
        {
            result = false;
            this.error = error;
        }
        /// <summary>
        /// 結果 成功 OR 失敗
        /// </summary>
        public bool result { get; private set; }
        /// <summary>
        /// エラー
        /// </summary>
        public ValidationError error { get; private set; }
    }

    public static class DeckHelper
    {
        /// <summary>
        /// デッキに登録出来るか確認
        /// 重複チェックとサポート枠に仲間員がいないか
        /// </summary>
        public static DeckValidationResult SetDeckValidation(ChangeCardDeckDto userDeck, int index, UserCardInfo userCard, bool setToMain)
        {
            // deck is the member at the target slot and may be null, in which case the capacity
            // check is skipped.
            var deck = userDeck.GetMember(index);
            Tuple<List<string>, List<string>> deckIds = CollectDeckCardIds(userDeck);

            //デッキ重複チェック
            if (deckIds.Item1.Contains(userCard.id))
            {
                // A card already used as a main is reported as DECK_MAIN even if the same id also
                // appears among the subs.
                return new DeckValidationResult(ValidationError.DECK_MAIN);
            }
            if (deckIds.Item2.Contains(userCard.id))
            {
                return new DeckValidationResult(ValidationError.DECK_SUB);
            }
            //デッキ枠の制限
            if (deck != null && deck.main != null
                && deck.sub.Count >= deck.main.userCharacter.GetSubCardCapacity())
            {
                return new DeckValidationResult(ValidationError.SUB_CONDITION);
            }
            //メインに配置される時の仲間重複チェック
            if (setToMain)
            {
                // Each main id is resolved through the user's card list to compare character ids,
                // so two different cards of the same character can't both be mains.
                foreach (var mainId in deckIds.Item1)
                {
                    if (DalnomexDataManager.GetUser().GetUserCard(mainId).masterCard.characterId.Equals(userCard.masterCard.characterId))
                    {
                        return new DeckValidationResult(ValidationError.MAIN_CHARACTER);
                    }
                }
            }

            return new DeckValidationResult();
        }

        /// <summary>
        /// Item1 holds main card ids and Item2 holds sub card ids, in deck order, with duplicates
        /// kept.
        /// </summary>
        public static Tuple<List<string>, List<string>> CollectDeckCardIds(ChangeCardDeckDto userDeck)
        {
            List<string> mainIds = new List<string>();
            List<string> subIds = new List<string>();

            foreach (var member in userDeck.cards)
            {
                // A member with no main is skipped entirely, so its subs are not collected either.
                if (member == null || member.main == null)
                {
                    continue;
                }
                mainIds.Add(member.main.id);
                foreach (var sub in member.sub)
                {
                    if (sub == null)
                    {
                        continue;
                    }
                    subIds.Add(sub.id);
                }
            }
            return new Tuple<List<string>, List<string>>(mainIds, subIds);
        }
    }
}
