/*
 * Indexes My Page idle voice records on two levels: character id, then idle motion id, then the
 * list of voices. AddInfo builds both levels on demand, and GetList walks them in the same order.
 * Within a list, voices keep the order in which they were added.
 */
using System.Collections.Generic;
using Dalnomex.Api;

namespace Network
{
    public class MypageIdleVoiceInfoList
    {
        public MypageIdleVoiceInfoList()
        {
        }

        /// <summary>
        /// Stays null until the first AddInfo call. The constructor does not create it.
        /// </summary>
        public Dictionary<string, MypageIdleVoiceInfoListList> dict { get; private set; }

        public List<MypageIdleVoiceInfo> GetList(string characterId, string mypageIdleMotionId)
        {
            // A null or empty id returns null before any lookup is made.
            if (string.IsNullOrEmpty(characterId) || string.IsNullOrEmpty(mypageIdleMotionId))
            {
                return null;
            }

            var list = dict.GetSafe(characterId);
            if (list != null)
            {
                return list.GetList(mypageIdleMotionId);
            }

            // Null when the character has no entry. Callers must handle null, not only an empty
            // list.
            return null;
        }

        public void AddInfo(MypageIdleVoiceInfo voice)
        {
            if (dict == null)
            {
                dict = new Dictionary<string, MypageIdleVoiceInfoListList>();
            }

            // Looks up the character first, so each character id is added to the outer dictionary
            // only once.
            var info = dict.GetSafe(voice.characterId);
            if (info != null)
            {
                info.AddInfo(voice);
            }
            else
            {
                info = new MypageIdleVoiceInfoListList();
                info.AddInfo(voice);
                // Adding only after a failed lookup keeps dict.Add from seeing a duplicate key.
                dict.Add(voice.characterId, info);
            }
        }
    }

    public class MypageIdleVoiceInfoListList
    {
        public MypageIdleVoiceInfoListList()
        {
        }

        public Dictionary<string, List<MypageIdleVoiceInfo>> dict { get; private set; }

        public List<MypageIdleVoiceInfo> GetList(string mypageIdleMotionId)
        {
            // An instance only comes from the outer AddInfo, which calls AddInfo right away, so
            // dict is created before this runs.
            return dict.GetSafe(mypageIdleMotionId);
        }

        public void AddInfo(MypageIdleVoiceInfo voice)
        {
            if (dict == null)
            {
                dict = new Dictionary<string, List<MypageIdleVoiceInfo>>();
            }

            var list = dict.GetSafe(voice.mypageIdleMotionId);
            if (list != null)
            {
                // The same voice can be added more than once. Entries are appended in call order.
                list.Add(voice);
            }
            else
            {
                list = new List<MypageIdleVoiceInfo>();
                list.Add(voice);
                dict.Add(voice.mypageIdleMotionId, list);
            }
        }
    }

    public class MypageIdleVoiceInfo
    {
        private MypageIdleVoiceMasterResponseData data;

        public MypageIdleVoiceInfo(MypageIdleVoiceMasterResponseData data)
        {
            this.data = data;
        }

        public string mypageIdleMotionId {
            get { return data.mypage_idle_motion_id; }
        }

        public string characterId
        {
            get { return data.character_id; }
        }

        public string voiceId
        {
            get { return data.voice_id; }
        }

        public ConditionDto conditions
        {
            get { return data.conditions; }
        }
    }
}
