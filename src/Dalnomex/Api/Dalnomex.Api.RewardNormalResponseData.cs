/*
 * Holds every candidate reward, one array per kind (sets, points, abilities, cards, honors, items,
 * voices and others), and each element carries its own probability. MsgPack reads the 13 arrays by
 * member ids 0 to 12. After Unity's serializer fills the object, OnAfterDeserialize turns each
 * empty array into null.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalResponseData : ISerializationCallbackReceiver
    {
        /**
         * セットID
         */
        [MessagePackMember(0)]
        public RewardNormalSetResponseData[] set;
        /**
         * ポイント
         */
        [MessagePackMember(1)]
        public RewardNormalPointResponseData[] point;
        /**
         * アビリティ
         */
        [MessagePackMember(2)]
        public RewardNormalAbilityResponseData[] ability;
        /**
         * カード
         */
        [MessagePackMember(3)]
        public RewardNormalCardResponseData[] card;
        /**
         * キャラクタストーリー
         */
        [MessagePackMember(4)]
        public RewardNormalCharacterStoryResponseData[] character_story;
        /**
         * きせかえ
         */
        [MessagePackMember(5)]
        public RewardNormalDressResponseData[] dress;
        /**
         * 交換素材
         */
        [MessagePackMember(6)]
        public RewardNormalExchangeMaterialResponseData[] exchange_material;
        /**
         * 称号
         */
        [MessagePackMember(7)]
        public RewardNormalHonorResponseData[] honor;
        /**
         * アイテム
         */
        [MessagePackMember(8)]
        public RewardNormalItemResponseData[] item;
        /**
         * 重要アイテム
         */
        [MessagePackMember(9)]
        public RewardNormalKeyItemResponseData[] key_item;
        /**
         * クォーツ
         */
        [MessagePackMember(10)]
        public RewardNormalQuartzResponseData[] quartz;
        /**
         * サブカード
         */
        [MessagePackMember(11)]
        public RewardNormalSubcardResponseData[] subcard;
        /**
         * ボイス
         */
        [MessagePackMember(12)]
        public RewardNormalVoiceResponseData[] voice;

        /// <summary>
        /// Does nothing, so arrays set to null in OnAfterDeserialize are not restored before
        /// serialization.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Unity calls this after it fills the fields, and its serializer does not keep null
        /// arrays, so a missing kind shows up as an empty array. Turning all 13 arrays to null
        /// leaves null as the only "no entries" state. A kind that arrives with zero elements also
        /// becomes null, so callers cannot tell the two cases apart.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // Example: a set of Length 0 becomes null and a set of Length 2 is kept. A null set
            // stays null, because the null test runs before Length is read.
            if (set != null && set.Length == 0)
                set = null;
            if (point != null && point.Length == 0)
                point = null;
            if (ability != null && ability.Length == 0)
                ability = null;
            if (card != null && card.Length == 0)
                card = null;
            if (character_story != null && character_story.Length == 0)
                character_story = null;
            if (dress != null && dress.Length == 0)
                dress = null;
            if (exchange_material != null && exchange_material.Length == 0)
                exchange_material = null;
            if (honor != null && honor.Length == 0)
                honor = null;
            if (item != null && item.Length == 0)
                item = null;
            if (key_item != null && key_item.Length == 0)
                key_item = null;
            if (quartz != null && quartz.Length == 0)
                quartz = null;
            if (subcard != null && subcard.Length == 0)
                subcard = null;
            // Each new reward array needs its own line here. Otherwise it stays an empty array
            // when absent while the other arrays are null.
            if (voice != null && voice.Length == 0)
                voice = null;
        }
    }
}
