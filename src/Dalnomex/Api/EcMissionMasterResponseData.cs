/*
 * Ec mission master data: each mission belongs to an Ec stage through ec_stage_id. It carries its
 * text, sort order, background, a completion flag, a detail block, rewards and conditions. The
 * detail gives a category, a target id, a sub target id and an int value.
 */
using UnityEngine;
using MsgPack.Serialization;
using System;

namespace Dalnomex.Api {
    [Serializable]
    public class EcMissionMasterResponseDto : ResponseMasterDtoBase {
        public EcMissionMasterResponseData[] data;
    }

    [Serializable]
    public class EcMissionMasterResponseData {
        [MessagePackMember(0)]
        public string ec_mission_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string ec_stage_id;
        [MessagePackMember(3)]
        public string description;
        [MessagePackMember(4)]
        public int sequence;
        [MessagePackMember(5)]
        public string background;
        [MessagePackMember(6)]
        public bool is_complete;
        [MessagePackMember(7)]
        public EcMissionDetailResponseData detail;
        [MessagePackMember(8)]
        public RewardDto rewards;
        [MessagePackMember(9)]
        public ConditionDto conditions;
    }

    /// <summary>
    /// Ecミッション データ
    /// </summary>
    [Serializable]
    public class EcMissionDetailResponseData {
        /// <summary>
        /// value is a plain int and either target id may be null; this class checks none of them.
        /// </summary>
        [MessagePackMember(0)]
        public GameEnum.EcMissionCategory category;
        [MessagePackMember(1)]
        public string target_id;
        [MessagePackMember(2)]
        public string sub_target_id;
        [MessagePackMember(3)]
        public int value;
    }
}
