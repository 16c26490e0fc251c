/*
 * Holds the result of an exchange call: a success flag, a RewardDto and a ConsumptionDto, packed
 * by member ID.
 */
using System;
using MsgPack;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Nothing here forces rewards or consumptions to be null when success is false.
    /// </summary>
    [Serializable]
    public class ExchangeExecuteResponseDto
    {
        /// <summary>
        /// 通信が成功したか
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 0)]
        public bool success;

        /// <summary>
        /// 報酬物リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 1)]
        public RewardDto rewards;

        /// <summary>
        /// 消費物リスト
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute((int) 2)]
        public ConsumptionDto consumptions;
    }
}
