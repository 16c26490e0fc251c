/*
 * Read-only view over a My Page background master record. Every property reads the stored record
 * on each access, and nothing is copied or validated.
 */
using Dalnomex.Api;

namespace Network
{
    public class MypageBackgroundInfo
    {
        private MypageBackgroundMasterResponseData data;

        /// <summary>
        /// The record is kept as given. A null record only fails when a property is read.
        /// </summary>
        public MypageBackgroundInfo(MypageBackgroundMasterResponseData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Every accessor below, including the sequence, resource, bgm and conditions accessors,
        /// reads the stored record on each access and keeps no copy.
        /// </summary>
        public string mypageBackgroundId {
            get
            {
                return data.mypage_background_id;
            }
        }

        public int sequence
        {
            get
            {
                return data.sequence;
            }
        }

        public string resourceId
        {
            get
            {
                return data.resource_id;
            }
        }

        public string bgm
        {
            get
            {
                return data.bgm;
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
