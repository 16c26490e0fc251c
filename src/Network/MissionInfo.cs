/*
 * Wraps a mission master record. Most fields are read through to the record on each access. The
 * detail part is wrapped once at construction, and at that point its mission_type string is parsed
 * into GameEnum.MissionType. Code that compares mission types, such as MissionListInfo, relies on
 * this parsed value.
 */
using Dalnomex.Api;

namespace Network
{
    public class MissionInfo
    {
        public MissionInfo(MissionMasterResponseData dto)
        {
            this.dto = dto;

            // dto.detail is dereferenced inside the MissionDetailInfo constructor, so a record
            // without detail throws here.
            this.detail = new MissionDetailInfo(dto.detail);
        }

        private MissionMasterResponseData dto { get; set; }

        public string id { get { return dto.mission_id; } }
        /// <summary>
        /// category already arrives as the enum type, while mission_type in the detail arrives as a
        /// string and is parsed.
        /// </summary>
        public GameEnum.MissionCategory category { get { return dto.category; } }
        public string name { get { return dto.name; } }
        public string description { get { return dto.description; } }
        public bool isSecret { get { return dto.is_secret; } }
        public MissionDetailInfo detail { get; private set; }

        public RewardDto rewards { get { return dto.rewards; } }
        public ConditionDto conditions { get { return dto.conditions; } }
        public MissionResourceResponseData resource { get { return dto.resource; } }
        public string missionEventId { get { return dto.mission_event_id; } }
    }

    public class MissionDetailInfo
    {
        public MissionDetailInfo(MissionDetailResponseData dto)
        {
            this.dto = dto;

            // The type is parsed once and cached. The remaining detail fields are read from the
            // stored record on every access.
            this.missionType = GameEnumExtend.Parse<GameEnum.MissionType>(dto.mission_type);
        }

        private MissionDetailResponseData dto { get; set; }

        public GameEnum.MissionType missionType { get; private set; }
        public string targetId { get { return dto.target_id; } }
        public string subTargetId { get { return dto.sub_target_id; } }
        public int value { get { return dto.value; } }
        public int targetNum { get { return dto.target_num; } }
        public string message { get { return dto.message; } }
        public string url { get { return dto.url; } }
    }
}
