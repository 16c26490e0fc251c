/*
 * MypageStoryMotionInfoList gathers My Page story motion records in insertion order. Each
 * MypageStoryMotionInfo reads its character id, story data id and conditions from the stored
 * master record on each access.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{    
    public class MypageStoryMotionInfoList
    {
        /// <summary>
        /// Created with the object and public. Add performs no duplicate check, so repeated records
        /// appear more than once.
        /// </summary>
        public List<MypageStoryMotionInfo> list = new List<MypageStoryMotionInfo>();
        public MypageStoryMotionInfoList()
        {
        }

        public void Add(MypageStoryMotionInfo info)
        {
            list.Add(info);
        }
    }

    public class MypageStoryMotionInfo
    {
        public MypageStoryMotionInfo(MypageStoryMotionMasterResponseData data)
        {
            this.data = data;
        }

        private MypageStoryMotionMasterResponseData data { get; set; }

        public string characterId
        {
            get
            {
                return data.character_id;
            }
        }

        public string storyDataId
        {
            get
            {
                return data.story_data_id;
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
