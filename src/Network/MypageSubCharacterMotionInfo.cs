/*
 * Read-only view over a My Page sub-character motion record, giving its id, sub-character, default
 * flag and conditions. Each value is read from the stored record on each access.
 */
using Dalnomex.Api;

namespace Network
{
    public class MypageSubCharacterMotionInfo
    {
        /// <summary>
        /// Stored as given. A null record only fails when a property is read.
        /// </summary>
        private MypageSubCharacterMotionMasterResponseData data;
        public MypageSubCharacterMotionInfo(MypageSubCharacterMotionMasterResponseData data)
        {
            this.data = data;
        }
        
        public string mypageSubCharacterMotionId
        {
            get
            {
                return data.mypage_sub_character_motion_id;
            }
        }

        public string subCharacterId
        {
            get
            {
                return data.sub_character_id;
            }
        }

        public bool isDefault
        {
            get
            {
                return data.is_default;
            }
        }

        public ConditionDto conditions
        {
            get
            {
                return data.conditions;
            }
        }
    }
}
