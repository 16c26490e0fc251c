using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalCardResponseData
    {
        /**
         * カードID
         */
        [MessagePackMember(0)]
        public string card_id;
        /**
         * 報酬数量
         */
        [MessagePackMember(1)]
        public int quantity;
        /**
         * レベル
         */
        [MessagePackMember(2)]
        public int level;
        /**
         * 当選確率
         */
        [MessagePackMember(3)]
        public float probability;
    }
}
