using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalHonorResponseData
    {
        /**
         * 称号ID
         */
        [MessagePackMember(0)]
        public string honor_id;
        /**
         * 当選確率
         */
        [MessagePackMember(1)]
        public float probability;
    }
}
