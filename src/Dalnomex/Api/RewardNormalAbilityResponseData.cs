/*
 * Describes an ability reward candidate. Effect and weapon types appear twice: as int arrays (ids
 * 0 and 1) and as single enum fields (ids 5 and 7). Rarity likewise appears as a list of rarity
 * and probability pairs (id 2) and as a single enum (id 6). After Unity deserialization, only the
 * rarities list is turned to null when empty.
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
    public class RewardNormalAbilityResponseData : ISerializationCallbackReceiver
    {
        /**
         * エフェクトタイプ
         */
        [MessagePackMember(0)]
        public int[] effect_types;
        /**
         * 武器タイプ
         */
        [MessagePackMember(1)]
        public int[] weapon_types;
        /**
         * レアリティ
         */
        [MessagePackMember(2)]
        public RewardNormalAbilityRaritiesResponseData[] rarities;
        /**
         * キャラクターアビリティID
         */
        [MessagePackMember(3)]
        public string character_ability_id;
        /**
         * 当選確率
         */
        [MessagePackMember(4)]
        public float probability;
        /**
         * エフェクトタイプ
         */
        [MessagePackMember(5)]
        public GameEnum.AbilityEffectType effect_type;
        /**
         * レアリティ
         */
        [MessagePackMember(6)]
        public GameEnum.AbilityRarity rarity;
        /**
         * 武器タイプ
         */
        [MessagePackMember(7)]
        public GameEnum.WeaponType weapon_type;
        /**
         * アビリティ名
         */
        [MessagePackMember(8)]
        public string name;
        /**
         * ベース値
         */
        [MessagePackMember(9)]
        public int base_value;
        /**
         * 値のタイプ
         */
        [MessagePackMember(10)]
        public GameEnum.AbilityValueType value_type;
        /**
         * リソースID
         */
        [MessagePackMember(11)]
        public string resource_id;

        /// <summary>
        /// Does nothing, so a rarities array set to null is not restored before serialization.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Turns an empty rarities array into null, the same rule RewardNormalResponseData uses for
        /// its arrays. effect_types and weapon_types are not handled here, so they can be either
        /// empty or null.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if (rarities != null && rarities.Length == 0)
                rarities = null;
        }
    }
}
