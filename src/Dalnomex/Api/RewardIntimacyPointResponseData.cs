/*
 * Describes a reward for one point type with float min, max, quantity and probability, read by
 * MsgPack member ids 0 to 5. It has the same layout as RewardNormalPointResponseData but is a
 * separate type.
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
    public class RewardIntimacyPointResponseData
    {
        /**
         * 報酬種別
         */
        [MessagePackMember(0)]
        public GameEnum.PointType type;
        /**
         * 最小
         */
        [MessagePackMember(1)]
        public float min;
        /**
         * 最大
         */
        [MessagePackMember(2)]
        public float max;
        /**
         * 報酬数量
         */
        [MessagePackMember(3)]
        public float quantity;
        /**
         * 当選確率
         */
        [MessagePackMember(4)]
        public float probability;
        /// <summary>
        /// Member id 5, a float like the others; nothing in this class relates it to min or max.
        /// </summary>
        [MessagePackMember(5)]
        public float current;
    }
}
