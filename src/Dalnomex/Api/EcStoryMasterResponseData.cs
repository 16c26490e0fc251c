/*
 * Ec story master data: each story belongs to an Ec record through ec_id. It gives a title, text,
 * sort order, a forced-story flag, a story data id, the vr flag, a background and a first-time
 * reward.
 */
using System;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class EcStoryMasterResponseDto : ResponseMasterDtoBase {
        public EcStoryMasterResponseData[] data;
    }

    [Serializable]
    public class EcStoryMasterResponseData {
        [MessagePackMember(0)]
        public string ec_story_id;
        [MessagePackMember(1)]
        public string ec_id;
        [MessagePackMember(2)]
        public string title;
        [MessagePackMember(3)]
        public string description;
        [MessagePackMember(4)]
        public int sequence;
        /// <summary>
        /// is_forced_story and vr default to false when a payload omits them.
        /// </summary>
        [MessagePackMember(5)]
        public bool is_forced_story;
        [MessagePackMember(6)]
        public string story_data_id;
        [MessagePackMember(7)]
        public bool vr;
        [MessagePackMember(8)]
        public string background;
        [MessagePackMember(9)]
        public RewardDto first_time_reward;
    }
}
