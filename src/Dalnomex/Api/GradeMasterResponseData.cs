/*
 * Grade master data. Each grade record has an id, name, points, rewards, a losing-point block, a
 * sub condition, a sort order and a need_point value. The losing-point block holds int amounts for
 * user exp, card exp, intimacy, grade, luna and support. It also holds reward rows, each with a
 * type, set id, probability, item id, quantity and a min/max pair. After Unity deserialization an
 * empty reward list in the losing-point block becomes null.
 */
using System;
using UnityEngine;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class GradeMasterResponseDto : ResponseMasterDtoBase {
        public GradeMasterResponseData[] data;
    }

    /// <summary>
    /// グレードマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class GradeMasterResponseData {
        [MessagePackMember(0)]
        public string grade_id;
        [MessagePackMember(1)]
        public string name;
        /// <summary>
        /// point and need_point are separate ints, and this class does not relate them to each
        /// other.
        /// </summary>
        [MessagePackMember(2)]
        public int point;
        [MessagePackMember(3)]
        public RewardDto rewards;
        [MessagePackMember(4)]
        public GradeLosingPointResponseData losing_point;
        [MessagePackMember(5)]
        public GradeSubConditionResponseData sub_condition;
        [MessagePackMember(6)]
        public int sequence;
        [MessagePackMember(7)]
        public int need_point;
    }
    
    /// <summary>
    /// グレードマスターサブ条件レスポンスデータ
    /// </summary>
    [Serializable]
    public class GradeSubConditionResponseData {
        /// <summary>
        /// type is a plain string, unlike the GameEnum-typed fields in the other records.
        /// </summary>
        [MessagePackMember(0)]
        public string type;
        [MessagePackMember(1)]
        public int    count;
        [MessagePackMember(2)]
        public string description;
        [MessagePackMember(3)]
        public string character_id;
        [MessagePackMember(4)]
        public string grade_id;
    }

    /// <summary>
    /// グレードマスターペナルティーレスポンスデータ
    /// </summary>
    [Serializable]
    public class GradeLosingPointResponseData : ISerializationCallbackReceiver {
        [MessagePackMember(0)]
        public int user_exp;
        [MessagePackMember(1)]
        public int card_exp;
        [MessagePackMember(2)]
        public int intimacy;
        [MessagePackMember(3)]
        public int grade;
        [MessagePackMember(4)]
        public int luna;
        [MessagePackMember(5)]
        public int support;
        [MessagePackMember(6)]
        public GradeLosingPointRewardsResponseData[] rewards;
        
        public void OnBeforeSerialize() {
        }
        /// <summary>
        /// Unity calls this after it fills the fields. Replacing an empty rewards array with null
        /// means a grade with no penalty rewards reads as null.
        /// </summary>
        public void OnAfterDeserialize() {
            if (rewards != null && rewards.Length == 0) {
                rewards = null;
            }
        }
    }

    /// <summary>
    /// グレードマスターペナルティーレスポンスデータ
    /// </summary>
    [Serializable]
    public class GradeLosingPointRewardsResponseData {
        [MessagePackMember(0)]
        public string reward_type;
        [MessagePackMember(1)]
        public string set_id;
        /// <summary>
        /// probability is a float with no range check. min and max are ints, and nothing here
        /// ensures that min &lt;= max.
        /// </summary>
        [MessagePackMember(2)]
        public float probability;
        [MessagePackMember(3)]
        public string item_id;
        [MessagePackMember(4)]
        public int quantity;
        [MessagePackMember(5)]
        public int min;
        [MessagePackMember(6)]
        public int max;
    }
}
