/*
 * Wraps one mission's progress record and compares its progress with the master data's required
 * value.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentProgressMissionInfo
	{
		EcProgressEcsStagesMissionsResponseData data = null;

		/// <summary>
		/// EndContentProgressMissionInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツ進捗状況（MISSION）。</param>
		public EndContentProgressMissionInfo(EcProgressEcsStagesMissionsResponseData data)
		{
			this.data = data;
		}

		public string ecMissionId { get { return this.data.ec_mission_id; } }
		public bool isCleared { get { return this.data.cleared; } }
		public int progress { get { return this.data.progress; } }
		public bool unlock { get { return this.data.unlock; } }
		/// <summary>
		/// Tests equality against the clamped master value: with a master value of 0, progress 1
		/// counts as cleared while progress 0 does not.
		/// </summary>
		public bool isProgressCleared { get { return DalnomexDataManager.GetMaster().GetEndContentMissionInfo(this.ecMissionId).detail.value == this.progress; } }
	}
}
