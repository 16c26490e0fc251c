/*
 * Groups character intimacy rewards by character id and records the intimacy level at which each
 * character story is unlocked. The constructor walks the master rows once: it builds one
 * IntimacyRewardInfo per row, files it under its character, maps every CHARACTER_STORY reward id
 * to the row's level, and then sorts each character's list by ascending level. The lookups then
 * read these two dictionaries to return the full list for a character, the rewards above a given
 * level, or a story's unlock level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    public class IntimacyRewardListInfo
    {
        #region Properties
        Dictionary<string, List<IntimacyRewardInfo>> _intimacyRewardList
        {
            get;
            set;
        }

        Dictionary<string, int> _storyLevelList
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        public IntimacyRewardListInfo (Dalnomex.Api.IntimacyRewardsMasterResponseData[] rewardsList)
		{
            _intimacyRewardList = new Dictionary<string, List<IntimacyRewardInfo>>();
            _storyLevelList = new Dictionary<string, int>();

            // A null array leaves both dictionaries empty, so every later lookup takes its
            // not-found path.
            if (rewardsList == null)
            {
                return;
            }

			foreach (Dalnomex.Api.IntimacyRewardsMasterResponseData data in rewardsList)
			{
                var info = new IntimacyRewardInfo (data.character_id, data.intimacy_level, data.rewards);
                // ストーリーを紐づける
                var stories = info.GetNormalCharacterStoryList();
                if (stories.Count > 0) {
                    foreach(var s in stories) {
                        // Dictionary.Add throws ArgumentException if the same story id appears in
                        // more than one reward row, so each story id must be granted only once
                        // across the master data.
                        _storyLevelList.Add(s, data.intimacy_level);
                    }
                }

                List<IntimacyRewardInfo> rewardInfoList;
                // The first row for a character creates its list, and later rows for that
                // character append to it in the order they arrive.
                if(!_intimacyRewardList.TryGetValue(data.character_id, out rewardInfoList))
                {
                    rewardInfoList = new List<IntimacyRewardInfo>();
                    rewardInfoList.Add(info);
                    _intimacyRewardList.Add(data.character_id, rewardInfoList);
                }
                else
                {
                    rewardInfoList.Add(info);
                }
            }

            // レベルの昇順になるようにソート
            foreach (var rewardInfoList in _intimacyRewardList.Values)
            {
                // The difference is negative when a has the lower level, which gives ascending
                // order: rows at levels 5, 2 and 3 become 2, 3, 5. List.Sort is not stable, so
                // rows that share a level may end up in any order.
                rewardInfoList.Sort(delegate (IntimacyRewardInfo a, IntimacyRewardInfo b)
                {
                    return a.intimacyLevel - b.intimacyLevel;
                });
            }
        }

        #endregion

        /// <summary>
        /// キャラIDで親密度報酬情報を取得
        /// </summary>
        /// <returns>The reward list.</returns>
        /// <param name="charaId">Chara identifier.</param>
        public List<IntimacyRewardInfo> GetIntimacyRewardList (string charaId)
        {
            var list = new List<IntimacyRewardInfo>();
            if(string.IsNullOrEmpty(charaId))
            {
                Debug.LogError("CharacterId not found." + charaId);
                return list;
            }

            if(!_intimacyRewardList.TryGetValue(charaId, out list))
            {
                Debug.LogError("RewardList not found." + charaId);
            }
            return list;
        }

        /// <summary>
        /// キャラIDと親密度Lvs取得
        /// </summary>
        /// <returns>IntimacyRewardInfoのList.</returns>
        /// <param name="charaId">キャラID.</param>
        /// <param name="beforeLv">変更前のキャラ親密度Lv.</param>
        public List<IntimacyRewardInfo> GetIntimacyRewards(string charaId, int beforeLv)
        {
            List<IntimacyRewardInfo> list = new List<IntimacyRewardInfo>();
            if (string.IsNullOrEmpty(charaId))
            {
                Debug.LogError("CharacterId not found." + charaId);
                return list;
            }

            if (!_intimacyRewardList.TryGetValue(charaId, out list))
            {
                Debug.LogError("RewardList not found." + charaId);
                return list;
            }

            // Keeps only levels strictly above beforeLv, in sorted order: with levels 1 to 5 and
            // beforeLv 3, the result holds levels 4 and 5. The result is a new list, so the caller
            // may change it without touching the stored one.
            return list.FindAll(e => e.intimacyLevel > beforeLv);
        }

        /// <summary>
        /// ストーリーIDから開放される親密度を取得
        /// </summary>
        /// <returns>親密度.</returns>
        /// <param name="storyId">ストーリーID.</param>
        public int GetStoryIntimacyLevel(string storyId)
        {
            int level = 0;
            // Returns -1 when no reward row grants this story; a null storyId makes TryGetValue
            // throw ArgumentNullException.
            if (_storyLevelList.TryGetValue(storyId, out level))
            {
                return level;
            }
            return -1;
        }
	}

    /// <summary>
    /// キャラ親密度報酬情報
    /// </summary>
    public class IntimacyRewardInfo
    {
        public IntimacyRewardInfo (string characterId, int intimacyLevel, Dalnomex.Api.RewardDto dto)
		{
            this.characterId = characterId;
            this.intimacyLevel = intimacyLevel;
			// Rewards are converted once here, and GetNormalCharacterStoryList relies on each
			// converted entry's type and rewardId.
			rewards = RewardHelper.GetNormalRewardInfoList (dto);
        }

        /// <summary>
        /// キャラクターID
        /// </summary>
        /// <value>A string.</value>
        public string characterId
        {
            get;
            private set;
        }

        /// <summary>
        /// キャラ親密度
        /// </summary>
        /// <value>A int.</value>
        public int intimacyLevel
        {
            get;
            private set;
        }

		/// <summary>
		/// 親密度報酬情報
		/// </summary>
		/// <value>A RewardInfo List.</value>
		public List<RewardInfo> rewards
		{
			get;
			private set;
		}
        /// <summary>
        /// ストーリーを含んでいるのであればストーリーを含んだListを返す
        /// </summary>
        /// <returns>The character story id list.</returns>
        public List<string> GetNormalCharacterStoryList()
        {
            List<string> list = new List<string>();
            // Collects the rewardId of every CHARACTER_STORY reward in reward order. The list is
            // empty when there are none, and the IntimacyRewardListInfo constructor checks for
            // that before mapping.
            for(int i = 0; i < rewards.Count; i++)
            {
                if (rewards[i].type == GameEnum.RewardType.CHARACTER_STORY)
                {
                    list.Add(rewards[i].rewardId);
                }
            }
            return list;
        }
    }
}
