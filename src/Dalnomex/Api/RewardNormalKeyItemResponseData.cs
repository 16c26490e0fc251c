using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalKeyItemResponseData
    {
        /**
         * キーアイテムID
         */
        [MessagePackMember(0)]
        public string key_item_id;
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
         * 報酬数量
         */
        [MessagePackMember(3)]
        public int quantity;
        /**
         * 当選確率
         */
        [MessagePackMember(4)]
        public float probability;
    }
}
