/*
 * Holds one reward entry of a grade winning point rewards response; MessagePack maps each field by
 * its member index 0 through 6, so those numbers, not field order or names, define the wire
 * layout.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    [Serializable]
    public class GradeWinningPointRewardsResponseData
    {
        [MessagePackMember(0)]
        public string reward_type;
        [MessagePackMember(1)]
        public string set_id;             // セットID
        [MessagePackMember(2)]
        public float probability;         // 排出確率
        [MessagePackMember(3)]
        public string item_id;            // アイテムID
        [MessagePackMember(4)]
        public int quantity;              // 数量
        [MessagePackMember(5)]
        public int min;                   // 数量(最小)
        [MessagePackMember(6)]
        public int max;                   // 数量(最大)
    }
}
