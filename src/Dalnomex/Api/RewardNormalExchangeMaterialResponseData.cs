using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalExchangeMaterialResponseData
    {
        /**
         * 交換素材ID
         */
        [MessagePackMember(0)]
        public string exchange_material_id;
        /**
         * 最小
         */
        [MessagePackMember(1)]
        public int min;
        /**
         * 最大
         */
        [MessagePackMember(2)]
        public int max;
        /**
         * 当選確率
         */
        [MessagePackMember(3)]
        public float probability;
        /**
         * 報酬数量
         */
        [MessagePackMember(4)]
        public int quantity;
    }
}
