using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalAbilityRaritiesResponseData
    {
        /**
         * レアリティ
         */
        [MessagePackMember(0)]
        public GameEnum.AbilityRarity rarity;
        /**
         * 当選確率
         */
        [MessagePackMember(1)]
        public float probability;
    }
}
