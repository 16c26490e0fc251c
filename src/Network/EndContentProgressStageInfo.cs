/*
 * Wraps one stage's progress record and indexes its missions by ec_mission_id, building a progress
 * wrapper for each.
 */
namespace Network
{
	using System.Collections.Generic;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentProgressStageInfo
	{
		EcProgressEcsStagesResponseData data = null;

		/// <summary>
		/// EndContentProgressStageInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツ進捗状況（STAGE）。</param>
		public EndContentProgressStageInfo(EcProgressEcsStagesResponseData data)
		{
			this.data = data;

			// The dictionary is always created, so missions is empty rather than null when the
			// record carries no missions.
			this.missions = new Dictionary<string, EndContentProgressMissionInfo>();
			if (data.missions != null)
			{
				foreach (var m in data.missions)
				{
					// Dictionary.Add throws if two missions share an ID.
					this.missions.Add(m.ec_mission_id, new EndContentProgressMissionInfo(m));
				}
			}
		}

		public string ecStageId { get { return this.data.ec_stage_id; } }
		public bool isCleared { get { return this.data.cleared; } }
		public int progress { get { return this.data.progress; } }
		public bool unlock { get { return this.data.unlock; } }
		public Dictionary<string, EndContentProgressMissionInfo> missions { get; private set; }
	}
}
