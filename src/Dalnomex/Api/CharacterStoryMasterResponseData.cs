/*
 * Character story master data: each record ties a story to a character and gives its title, order,
 * chapter and episode numbers, the vr and is_default flags, a background and the rewards granted
 * on the first time.
 */
using System;

using MsgPack.Serialization;

namespace Dalnomex.Api {
    [Serializable]
    public class CharacterStoryMasterResponseDto : ResponseMasterDtoBase {
        public CharacterStoryMasterResponseData[] data;
    }

    /// <summary>
    /// キャラクターストーリーマスターレスポンスデータ
    /// </summary>
    [Serializable]
    public class CharacterStoryMasterResponseData {
        [MessagePackMember(0)]
        public string character_story_id;
        [MessagePackMember(1)]
        public string character_id;
        [MessagePackMember(2)]
        public string title;
        /// <summary>
        /// sequence, chapter_number and episode_number are separate ints. Nothing here derives one
        /// from another, so any ordering depends on how readers combine them.
        /// </summary>
        [MessagePackMember(3)]
        public int sequence;
        [MessagePackMember(4)]
        public string description;
        [MessagePackMember(5)]
        public string story_data_id;
        [MessagePackMember(6)]
        public int chapter_number;
        [MessagePackMember(7)]
        public int episode_number;
        [MessagePackMember(8)]
        public bool vr;
        [MessagePackMember(9)]
        public string background;
        [MessagePackMember(10)]
        public bool is_default;
        [MessagePackMember(11)]
        public RewardDto first_time_rewards;
    }
}
