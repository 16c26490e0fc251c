/*
 * MessagePack-serialized data for the area master: each area has its display fields, unlock
 * conditions, stage ids per difficulty and event options, down to the guerrilla time windows. The
 * numeric MessagePackMember indices, not the field names, decide where each value sits in the
 * serialized form.
 */
using System;
using MsgPack.Serialization;

namespace Dalnomex.Api {
    /// <summary>
    /// Area master: an area, its stages by difficulty and its event options.
    /// </summary>
    [Serializable]
    public class AreaMasterResponseDto : ResponseMasterDtoBase {
        /// <summary>
        /// One entry per area.
        /// </summary>
        public AreaMasterResponseData[] data;
    }

    [Serializable]
    public class AreaMasterResponseData {
        /// <summary>
        /// Renaming a field leaves the wire format unchanged; changing or reusing an index does
        /// not.
        /// </summary>
        [MessagePackMember(0)]
        public string area_id;
        [MessagePackMember(1)]
        public string name;
        [MessagePackMember(2)]
        public string sub_title;
        [MessagePackMember(3)]
        public int sequence;
        [MessagePackMember(4)]
        public ConditionDto conditions;
        [MessagePackMember(5)]
        public string background;
        [MessagePackMember(6)]
        public GameEnum.AreaType type;
        [MessagePackMember(7)]
        public bool is_hide_lock;
        [MessagePackMember(8)]
        public string key_item_id;
        /// <summary>
        /// サポートなしボーナス (%)
        /// </summary>
        [MessagePackMember(9)]
        public int no_support_bonus;
        [MessagePackMember(10)]
        public AreaStagesResponseData stages;
        [MessagePackMember(11)]
        public AreaEventOptionResponseData event_option;
    }

    /// <summary>
    /// Stage ids of the area for each difficulty.
    /// </summary>
    [Serializable]
    public class AreaStagesResponseData {
        [MessagePackMember(0)]
        public string[] NORMAL;
        [MessagePackMember(1)]
        public string[] HARD;
        [MessagePackMember(2)]
        public string[] HELL;
    }

    [Serializable]
    public class AreaEventOptionResponseData {
        [MessagePackMember(0)]
        public bool always_unlock;
        [MessagePackMember(1)]
        public string description;
        [MessagePackMember(2)]
        public GameEnum.AreaEventDisplayType display_type;
        [MessagePackMember(3)]
        public AreaEventOptionGuerrillaResponseData guerrilla;
    }

    [Serializable]
    public class AreaEventOptionGuerrillaResponseData {
        /// <summary>
        /// An array of windows, so one event area can have several start/end periods.
        /// </summary>
        [MessagePackMember(0)]
        public AreaEventOptionGuerrillaTermsResponseData[] terms;
        [MessagePackMember(1)]
        public bool reset_first_time_reward;
    }

    [Serializable]
    public class AreaEventOptionGuerrillaTermsResponseData {
        /// <summary>
        /// The start and end values are unsigned 64-bit integers.
        /// </summary>
        [MessagePackMember(0)]
        public ulong start;
        [MessagePackMember(1)]
        public ulong end;
    }
}
