using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalSubcardResponseData
    {
        /**
         * キャラクターID
         */
        [MessagePackMember(0)]
        public string character_id;
        /**
         * 当選確率
         */
        [MessagePackMember(1)]
        public float probability;
        /**
         * 報酬数量
         */
        [MessagePackMember(2)]
        public int quantity;
    }
}
