/*
 * Holds stamina state: int current, max and min, plus ulong times of the last recovery and the
 * last decrease, read by MsgPack member ids 0 to 4. It has the same layout as ShopBpBpResponseData
 * but is a separate type.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    #region スタミナクラス
    /// <summary>
    /// Nothing here keeps current between min and max; the values stay exactly as deserialized.
    /// </summary>
    [Serializable]
    public class ShopStaminaStaminaResponseData
    {
        /// <summary>
        /// 現在値
        /// </summary>
        [MessagePackMember(0)]
        public int current;
        /**
         * 最大値
         */
        [MessagePackMember(1)]
        public int max;
        /**
         * 最小値
         */
        [MessagePackMember(2)]
        public int min;
        /**
         * 最後に回復が行われた日時
         */
        [MessagePackMember(3)]
        public ulong last_recovered;
        /**
         * 最後に現象が行われた日時
         */
        [MessagePackMember(4)]
        public ulong last_decreased;
    }
    #endregion
}
