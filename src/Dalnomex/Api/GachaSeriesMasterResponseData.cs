/*
 * Gacha series master data: each series record gives a name, sort order, description, gacha type,
 * promotion and reward texts, a fixed-reward flag and a list of recommended cards. Each
 * recommendation names a card and a voice id and holds a block of seven stat values. After Unity
 * deserialization an empty recommends array becomes null.
 */
using System;
using UnityEngine;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class GachaSeriesMasterResponseDto : ResponseMasterDtoBase {
        public GachaSeriesMasterResponseData[] data;
    }

    /// <summary>
    /// ガチャシリーズマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class GachaSeriesMasterResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string gacha_series_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public int sequence;
        [MessagePackMember(3)]
        public string description;
        [MessagePackMember(4)]
        public GameEnum.GachaType gacha_type;
        [MessagePackMember(5)]
        public string promotion_text;
        [MessagePackMember(6)]
        public string reward_name;
        [MessagePackMember(7)]
        public bool has_fixed_reward;
        [MessagePackMember(8)]
        public GachaSeriesRecommendsResponseData[] recommends;
        
        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// Only recommends is normalized; has_fixed_reward and the scalar fields keep their default
        /// values when a payload omits them.
        /// </summary>
        public void OnAfterDeserialize() {
            if (recommends != null && recommends.Length == 0) {
                recommends = null;
            }
        }
    }

    /// <summary>
    /// ガチャシリーズマスター おすすめ情報
    /// </summary>
    [Serializable]
    public class GachaSeriesRecommendsResponseData {
        [MessagePackMember(0)]
        public string card_id;
        [MessagePackMember(1)]
        public GachaSeriesRecommendsParameterResponseData parameter;
        [MessagePackMember(2)]
        public string voice_id;
    }

    /// <summary>
    /// ガチャシリーズマスターパラメータ情報
    /// </summary>
    [Serializable]
    public class GachaSeriesRecommendsParameterResponseData {
        /// <summary>
        /// The seven stats are plain ints at indexes 0 to 6. critical_rate is stored as an int like
        /// the others, and this class does no scaling or range checks.
        /// </summary>
        [MessagePackMember(0)]
        public int health;
        [MessagePackMember(1)]
        public int attack;
        [MessagePackMember(2)]
        public int defense;
        [MessagePackMember(3)]
        public int speed;
        [MessagePackMember(4)]
        public int critical_rate;
        [MessagePackMember(5)]
        public int agility;
        [MessagePackMember(6)]
        public int accuracy;
    }
}
