/*
 * Wraps an end-content stage master record. It checks the stage's time window against the shared
 * time info, and uses the master mission list to tell whether the stage holds only a story.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentStageInfo
	{
		EcStageMasterResponseData data = null;

		/// <summary>
		/// EndContentStageInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツステージ情報。</param>
		public EndContentStageInfo(EcStageMasterResponseData data)
		{
			this.data = data;
			// term is always non-null; a missing server term gives a 0 to 0 window.
			this.term = new EndContentStageTermInfo(data.term);
		}

		public string ecStageId { get { return this.data.ec_stage_id; } }
		public string ecId { get { return this.data.ec_id; } }
		public string name { get { return this.data.name; } }
		public string description { get { return this.data.description; } }
		public int sequence { get { return this.data.sequence; } }
		public string bannerId { get { return this.data.resource_id; } }
		public EndContentStageTermInfo term { get; private set; }

		/// <summary>
		/// STAGEの期間条件をチェックする
		/// </summary>
		public bool CheckTermCondition()
		{
			return DalnomexDataManager.GetTimeInfo().IsTargetInside(this.term.start, this.term.end);
		}
        /// <summary>
        /// StageにStoryしか対象MissionがないかどうかのCheck
        /// </summary>
        public bool IsOnlyStory()
        {
            var missions = DalnomexDataManager.GetMaster().GetEndContentMissions(ecStageId);

            if( missions == null || missions.Count == 0)
            {
                return false;
            }

            // True only when there is exactly one mission and its category is STORY; two missions
            // give false even if both are stories.
            return 1 == missions.Count && EcMissionCategory.STORY == missions[0].category;
        }
	}
}
