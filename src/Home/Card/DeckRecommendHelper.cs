/*
 * Builds recommended deck layouts from the player's card pool, and ranks existing deck rows by
 * strength. CreateRecommendDeck clones every row and empties the rows being rebuilt. It then
 * reserves the card ids and main characters still held by kept rows, and sorts the remaining cards
 * of the chosen attribute by GetScore. Mains are handed out row by row, with at most one per
 * character. Supports then fill each row that has a main, up to that character's capacity, highest
 * score first. GetMemberPowerOrder is independent of this and only reads the deck.
 */
using System.Collections.Generic;
using Network;

namespace Home.Card
{
    /// <summary>
    /// おすすめデッキ編成.
    /// 所持カードをパラメータの高い順に、キャラ重複なしでメインに、残りをサポート枠に入れる.
    /// </summary>
    public static class DeckRecommendHelper
    {
        /// <summary>
        /// デッキのメンバーを総合パラメータの高い順に並べた添字. メインのいない枠は後ろに回す.
        /// </summary>
        public static List<int> GetMemberPowerOrder(ChangeCardDeckDto userDeck)
        {
            // Start from the identity order 0..n-1 so the sort below can fall back on the index.
            var order = new List<int>();
            for (int i = 0; i < userDeck.cards.Count; i++)
            {
                order.Add(i);
            }

            // 同じ値なら元の並び順を保つ
            var power = new Dictionary<int, int>();
            foreach (int i in order)
            {
                var member = userDeck.cards[i];
                // Null rows and rows without a main get -1, so they sort after any row whose total
                // is zero or more. Example: powers {0:500, 1:-1, 2:500} give [0, 2, 1].
                power[i] = (member == null || member.main == null) ? -1 : member.CalcTotalParameter().total;
            }
            // Descending by power, then ascending by index. List.Sort is not stable, so the
            // explicit index comparison is what decides ties.
            order.Sort((l, r) => power[l] != power[r] ? power[r].CompareTo(power[l]) : l.CompareTo(r));
            return order;
        }

        /// <summary>
        /// おすすめ編成を作る. param は (属性の絞り込み(nullは全属性), メインも入れ替えるか(falseはサポートのみ), 攻撃重視か(falseは総合)).
        /// rowIndex が0以上ならその枠だけを編成し直す.
        /// </summary>
        public static ChangeCardDeckDto CreateRecommendDeck(ChangeCardDeckDto userDeck, Tuple<GameEnum.Attribute?, bool, bool> param, int rowIndex)
        {
            GameEnum.Attribute? attribute = param.Item1;
            bool isAllTarget = param.Item2;
            bool isAttackParameter = param.Item3;

            var members = new List<ChangeCardDeckContentDto>();
            foreach (var member in userDeck.cards)
            {
                // Null rows are replaced with new contents objects, so members keeps exactly one
                // entry per original row and can be indexed like userDeck.cards.
                members.Add(member != null ? member.CreateClone() : new ChangeCardDeckContentDto());
            }

            // 編成し直す枠
            var targets = new List<int>();
            for (int i = 0; i < members.Count; i++)
            {
                // A negative rowIndex selects every row. An index past the end selects none, and
                // only Compact then changes the deck.
                if (rowIndex < 0 || rowIndex == i)
                {
                    targets.Add(i);
                }
            }

            // 編成し直す枠のカードを外す(メインはすべて入れ替える時だけ)
            foreach (int i in targets)
            {
                // With isAllTarget false the main stays in place, so its id and character remain
                // reserved below and only the supports are redrawn.
                if (isAllTarget)
                {
                    members[i].main = null;
                }
                members[i].sub.Clear();
            }

            // 使えるカード: 属性が合い、残す枠に入っていないもの. パラメータの高い順
            var used = new HashSet<string>();
            var usedCharacters = new HashSet<string>();
            // Cards left after clearing are excluded from the candidates by id. Only mains reserve
            // their character, so a support card does not block its character from becoming a
            // main.
            foreach (var member in members)
            {
                if (member.main != null)
                {
                    used.Add(member.main.id);
                    usedCharacters.Add(member.main.masterCard.characterId);
                }
                foreach (var sub in member.sub)
                {
                    if (sub != null)
                    {
                        used.Add(sub.id);
                    }
                }
            }

            var candidates = new List<UserCardInfo>();
            foreach (var card in DalnomexDataManager.GetUser().GetUserCards())
            {
                if (used.Contains(card.id))
                {
                    continue;
                }
                if (attribute.HasValue && card.masterCard.attribute != attribute.Value)
                {
                    continue;
                }
                candidates.Add(card);
            }
            // Descending by GetScore. Cards with equal scores have no defined order, because
            // List.Sort is unstable.
            candidates.Sort((l, r) => GetScore(r, isAttackParameter).CompareTo(GetScore(l, isAttackParameter)));

            // メイン: 同じキャラクターは1枚まで
            foreach (int i in targets)
            {
                if (members[i].main != null)
                {
                    continue;
                }
                // Find returns the first match, which is the highest-scoring card whose character
                // is not yet a main.
                var main = candidates.Find(c => !usedCharacters.Contains(c.masterCard.characterId));
                if (main == null)
                {
                    // No card with an unused character is left, so every later target row would
                    // fail too. Those rows keep main null and are skipped when supports are
                    // assigned.
                    break;
                }
                members[i].main = main;
                candidates.Remove(main);
                usedCharacters.Add(main.masterCard.characterId);
            }

            // サポート: メインのいる枠に、そのキャラの枠数まで
            foreach (int i in targets)
            {
                var member = members[i];
                if (member.main == null)
                {
                    continue;
                }
                // Rows take supports in target order, so an earlier row can use up the candidates.
                // Example: capacities 2 and 3 with 4 candidates left give the first row 2 cards
                // and the second row the remaining 2.
                int capacity = member.main.userCharacter.GetSubCardCapacity();
                while (member.sub.Count < capacity && candidates.Count > 0)
                {
                    member.sub.Add(candidates[0]);
                    candidates.RemoveAt(0);
                }
            }

            // The caller's deck object itself is modified and returned, with the rebuilt rows
            // replacing its list.
            userDeck.cards = members;
            userDeck.Compact();
            userDeck.isChanged = true;
            return userDeck;
        }

        private static int GetScore(UserCardInfo card, bool isAttackParameter)
        {
            // GetParameter(false) supplies both values, and the attack flag picks which one ranks
            // the candidates.
            var parameter = card.GetParameter(false);
            return isAttackParameter ? parameter.attack : parameter.total;
        }
    }
}
