/*
 * Charge bonus master data: each record gives a bonus id, its label and balloon messages, a list
 * of per-product bonus values and a condition block. An empty values list becomes null after Unity
 * deserialization.
 */
using System;
using UnityEngine;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class ChargeBonusMasterResponseDto : ResponseMasterDtoBase {
        public ChargeBonusMasterResponseData[] data;
    }

    [Serializable]
    public class ChargeBonusMasterResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public string charge_bonus_id;
        [MessagePackMember(1)]
        public string label_message;
        [MessagePackMember(2)]
        public string balloon_message;
        [MessagePackMember(3)]
        public ChargeBonusValuesResponseData[] values;
        [MessagePackMember(4)]
        public ChargeBonusConditionResponseData condition;

        public void OnBeforeSerialize() {
        }
        public void OnAfterDeserialize() {
            if (values != null && values.Length == 0) {
                values = null;
            }
        }
    }

    [Serializable]
    public class ChargeBonusConditionResponseData {
        /// <summary>
        /// The condition combines a count limit, a play time, a start/end term and a list of
        /// platform numbers. This class only carries these values and checks none of them.
        /// </summary>
        [MessagePackMember(0)]
        public int limited_count;
        [MessagePackMember(1)]
        public int play_time;
        [MessagePackMember(2)]
        public ChargeBonusConditionTermResponseData term;
        [MessagePackMember(3)]
        public int[] platform_list;
    }

    [Serializable]
    public class ChargeBonusConditionTermResponseData {
        /// <summary>
        /// start and end are unsigned 64-bit values, and nothing here enforces start &lt;= end.
        /// </summary>
        [MessagePackMember(0)]
        public ulong start;
        [MessagePackMember(1)]
        public ulong end;
    }

    /// <summary>
    /// Each entry maps a product id to an int bonus. Duplicate product ids are not rejected here.
    /// </summary>
    [Serializable]
    public class ChargeBonusValuesResponseData {
        [MessagePackMember(0)]
        public string product_id;
        [MessagePackMember(1)]
        public int bonus;
    }
}
