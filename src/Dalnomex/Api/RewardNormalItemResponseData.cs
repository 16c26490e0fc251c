using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalItemResponseData
    {
        /**
         * アイテムID
         */
        [MessagePackMember(0)]
        public string item_id;
        /**
         * 報酬数量
         */
        [MessagePackMember(1)]
        public int quantity;
        /**
         * 最小
         */
        [MessagePackMember(2)]
        public int min;
        /**
         * 最大
         */
        [MessagePackMember(3)]
        public int max;
        /**
         * 当選確率
         */
        [MessagePackMember(4)]
        public float probability;
    }
}
