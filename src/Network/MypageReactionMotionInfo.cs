/*
 * Read-only view over a My Page reaction motion record. The record links an idle motion and a
 * reaction type to a reaction motion, a voice and conditions. Fields are read from the record on
 * each access.
 */
using Dalnomex.Api;

namespace Network
{
    public class MypageReactionMotionInfo
    {
        public MypageReactionMotionInfo(MypageReactionMotionMasterResponseData data)
        {
            this.data = data;
        }

        private MypageReactionMotionMasterResponseData data { get; set; }

        public string mypageIdleMotionId
        {
            get
            {
                return data.mypage_idle_motion_id;
            }
        }

        public string mypageReactionMotionId
        {
            get
            {
                return data.mypage_reaction_motion_id;
            }
        }

        public GameEnum.MypageReactionType reactionType
        {
            get
            {
                return data.reaction_type;
            }
        }

        public string resourceId
        {
            get
            {
                // The resource id is derived from the reaction motion id by DalnomexResourceDefine
                // on each access, not read from the record.
                return DalnomexResourceDefine.Motion.GetMypageMotion(data.mypage_reaction_motion_id);
            }
        }

        public string voiceId
        {
            get
            {
                return data.voice_id;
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
