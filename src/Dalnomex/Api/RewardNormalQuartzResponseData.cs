using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalQuartzResponseData
    {
        /**
         * 数量
         */
        [MessagePackMember(0)]
        public int quantity;
        /**
         * 説明文
         */
        [MessagePackMember(1)]
        public string description;
        /**
         * 当選確率
         */
        [MessagePackMember(2)]
        public float probability;
    }
}
