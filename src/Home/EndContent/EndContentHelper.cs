/*
 * Static queries that combine the player's end-content summary, master data and owned cards. They
 * choose the default target EC, order ECs by sequence to place doors, check entry costs, pick
 * per-character colors and find the card tied to an EC or mission. Both GetDoorPosition overloads
 * index into the sequence-sorted list from GetEnableChallengeEC, so door positions follow that
 * order.
 */
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.EndContent
{
    public static class EndContentHelper
    {
        /// <summary>
        ///　エンドコンテンツの最初のターゲットECを決定する
        /// </summary>
        /// <returns>ターゲットのECのDetail</returns>
        public static EndContentTopDetailInfo ResolveFirstTarget()
        {
            var ecData = DalnomexDataManager.GetEndContentData();
            if (ecData.topInfo == null)
            {
                return null;
            }
            var master = DalnomexDataManager.GetMaster();
            // The summary's default EC ID is resolved through the master, and its id becomes the
            // details key, so the master must know that ID; a missing details entry returns null.
            var info = master.GetEndContentInfo(ecData.topInfo.defaultECId);
            EndContentTopDetailInfo detailInfo = null;
            ecData.topInfo.details.TryGetValue(info.id, out detailInfo);
            return detailInfo;
        }

        /// <summary>
        ///　EC_IDから扉が右何個目かを取得する
        /// </summary>
        /// <param name="detailInfo">取得するEC_ID</param>
        /// <returns>個目</returns>
        public static int GetDoorPosition(EndContentTopDetailInfo detailInfo = null)
        {
            if (detailInfo == null)
            {
                detailInfo = ResolveFirstTarget();
            }
            // The result is the index in the sequence-sorted list. When the ID is absent, 0 is
            // returned, which cannot be told apart from the first door. Example: sequences 2, 5, 9
            // with the target at 5 give 1.
            var allList = GetEnableChallengeEC();
            for (int i = 0; i < allList.Count; i++)
            {
                if (detailInfo.id == allList[i].id)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        ///　比較するデータから扉が右何個目かを取得する
        /// </summary>
        /// <param name="ecInfo">比較するデータ</param>
        /// <returns>個目</returns>
        public static int GetDoorPosition(EndContentInfo ecInfo)
        {
            if (ecInfo == null)
            {
                // The named argument picks the EndContentTopDetailInfo overload; a bare null
                // literal would be ambiguous between the two overloads and would not compile.
                return GetDoorPosition(detailInfo: null);
            }
            var allList = GetEnableChallengeEC();
            for (int i = 0; i < allList.Count; i++)
            {
                if (ecInfo.id == allList[i].id)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        ///　挑戦可能なECリストを取得
        /// </summary>
        /// <returns>挑戦可能なECリスト</returns>
        public static List<EndContentTopDetailInfo> GetEnableChallengeEC()
        {
            var list = new List<EndContentTopDetailInfo>();
            var ecData = DalnomexDataManager.GetEndContentData();
            if (ecData.topInfo == null)
            {
                return list;
            }
            // Every detail in the summary is included, locked or not.
            foreach (var item in ecData.topInfo.details.Values)
            {
                list.Add(item);
            }
            // Sorts ascending by ec.sequence via subtraction, so sequences 3, 1, 2 become 1, 2, 3.
            // List.Sort is not stable, so ECs with equal sequence have no fixed order.
            list.Sort((l, r) => {
                return l.ec.sequence - r.ec.sequence;
            });

            return list;
        }

        /// <summary>
        ///　挑戦可能なECリスト
        /// </summary>
        /// <returns>挑戦可能なECリスト</returns>
        public static int GetEnableChallengeECCount()
        {
            var ecData = DalnomexDataManager.GetEndContentData();
            if (ecData.topInfo == null)
            {
                return 0;
            }

            // Counts the same details GetEnableChallengeEC returns, without building the list.
            return ecData.topInfo.details.Count;
        }

        /// <summary>
        ///　チャレンジボタン押下時に消費するアイテムが足りているか
        /// </summary>
        /// <param name="ecId">ECのID</param>
        /// <returns>足りているならTrue</returns>
        public static bool CheckConsumptionItem(string ecId)
        {
            if (string.IsNullOrEmpty(ecId))
            {
                return false;
            }
            var info = DalnomexDataManager.GetMaster().GetEndContentInfo(ecId);
            if (info == null)
            {
                return false;
            }
            // An empty ID or an EC unknown to the master counts as not affordable; otherwise the
            // EC's consumptions decide.
            return DalnomexConsumptionsUtility.CheckCondition(info.consumptions);
        }

        /// <summary>
        /// エンドコンテンツ用にキャラクター毎のエフェクト色を取得
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <returns>Color32 { 1:Firecolor1, 2:Firecolor2 }</returns>
        public static Tuple<Color, Color> GetCharacterColor(string characterId)
        {
            Color32 color1 = Color.white;
            Color32 color2 = Color.white;
            // TryGetValue always writes its out argument, so on a miss it holds default(Color32)
            // rather than white, and the fallback below is what applies. A null characterId throws
            // from TryGetValue.
            if (!EndContentDefine.CHARACTER_COLOR1.TryGetValue(characterId, out color1))
            {
                Debug.LogWarning("not define character fire color1 : " + characterId);
                color1 = Color.red;
            }
            if (!EndContentDefine.CHARACTER_COLOR2.TryGetValue(characterId, out color2))
            {
                Debug.LogWarning("not define character fire color2 : " + characterId);
                color2 = Color.yellow;
            }

            // Color32 converts implicitly to Color by dividing each channel by 255.
            return new Tuple<Color, Color>(color1, color2);
        }

        /// <summary>
        ///　エンドコンテンツにキャラクターが存在するか
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <returns>存在したらTrue</returns>
        public static bool HasEndContent(string characterId)
        {
            var master = DalnomexDataManager.GetMaster();
            var ecList = master.GetEndContents();
            // Linear scan of every master EC; true when at least one has this character.
            return ecList.Exists((ec) =>
            {
                return ec.characterId == characterId;
            });
        }

        /// <summary>
        ///　キャラクターIDからエンドコンテンツを取得する
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <returns>見つからなければnull</returns>
        public static EndContentInfo GetEndContentByCharacterId(string characterId)
        {
            var master = DalnomexDataManager.GetMaster();
            var ecList = master.GetEndContents();
            // Returns the first EC in master order with this character, or null when none matches.
            return ecList.Find((ec) =>
            {
                return ec.characterId == characterId;
            });
        }

        /// <summary>
        ///　共通エンドコンテンツでの1ページ目ストーリーデータを取得する
        /// </summary>
        /// <returns>共通ストーリーデータ</returns>
        public static EndContentStoryInfo GetFirstCommonStory()
        {
            var master = DalnomexDataManager.GetMaster();
            List<EndContentStoryInfo> ecList = master.GetEndContentStories();
            foreach (EndContentStoryInfo info in ecList)
            {
                // The common first page is the first story in master order that is forced and has
                // a null or empty EC ID.
                if (info.isForcedStory && string.IsNullOrEmpty(info.ecId))
                {
                    return info;
                }
            }
            return null; // 見つからなかったらnullを返す
        }

        /// <summary>
        ///　エンドコンテンツのカードを取得する
        /// </summary>
        /// <param name="characterId">キャラクターID</param>
        /// <returns>ユーザーカードInfo</returns>
        public static UserCardInfo GetEndContentCard(string characterId)
        {
            if (string.IsNullOrEmpty(characterId))
            {
                return null;
            }

            // An unknown character yields a null EC, which the overload below turns into a null
            // result.
            return GetEndContentCard(GetEndContentByCharacterId(characterId));
        }

        /// <summary>
        ///　エンドコンテンツのカードを取得する
        /// </summary>
        /// <param name="ec">EndContentInfo</param>
        /// <returns>ユーザーカードInfo</returns>
        public static UserCardInfo GetEndContentCard(EndContentInfo ec)
        {
            if (ec == null)
            {
                return null;
            }
            var targetId = ec.ecCardId;
            if (string.IsNullOrEmpty(targetId))
            {
                return null;
            }
            var master = DalnomexDataManager.GetMaster();
            // The EC's card ID is expanded to its related evolution card IDs, and the first one
            // the user owns, in the order the master returns them, is the result.
            var cardIds = master.GetRelationalCardEvolution(targetId);
            foreach (var cardId in cardIds)
            {
                var card = DalnomexDataManager.GetUser().GetUserCard(cardId);
                if (card != null)
                {
                    return card;
                }
            }
            return null;
        }

        /// <summary>
        ///　エンドコンテンツのカードを取得する
        /// </summary>
        /// <param name="ecMission">EndContentMissionInfo</param>
        /// <returns>ユーザーカードInfo</returns>
        public static UserCardInfo GetEndContentCard(EndContentMissionInfo ecMission)
        {
            if (ecMission == null)
            {
                return null;
            }

            var cardId = (string) null;
            // For EVOLUTION missions, targetId is a card-evolution key resolved through the master
            // to a card ID; for LIMITBREAK it is the card ID itself. Any other category, or an
            // unknown evolution key, returns null.
            if (ecMission.category == GameEnum.EcMissionCategory.EVOLUTION)
            {
                var info = DalnomexDataManager.GetMaster().GetCardEvolution(ecMission.detail.targetId);
                if (info != null)
                {
                    cardId = info.cardId;
                }
            }
            else if (ecMission.category == GameEnum.EcMissionCategory.LIMITBREAK)
            {
                cardId = ecMission.detail.targetId;
            }

            if (string.IsNullOrEmpty(cardId))
            {
                return null;
            }
            var cards = DalnomexDataManager.GetUser().GetUserCards();
            // Returns the first owned card with that ID, found by scanning all user cards.
            foreach (var card in cards)
            {
                if (card.cardId == cardId)
                {
                    return card;
                }
            }
            return null;
        }
    }
}
