/*
 * Wraps an end-content mission master record, passing its fields through and building a detail
 * wrapper once in the constructor from the same record's detail.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentMissionInfo
	{
		EcMissionMasterResponseData data = null;

		/// <summary>
		/// EndContentMissionInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツミッション情報。</param>
		public EndContentMissionInfo(EcMissionMasterResponseData data)
		{
			this.data = data;
			// The detail wrapper is built once and reused, so its clamped value is what progress
			// checks compare against.
			this.detail = new EndContentMissionDetailInfo(data.detail);
		}

		/// <summary>
		/// category comes straight from the raw detail rather than through the wrapper.
		/// </summary>
		public EcMissionCategory category { get { return this.data.detail.category; } }
		public string ecMissionId { get { return this.data.ec_mission_id; } }
		public string ecStageId { get { return this.data.ec_stage_id; } }
		public string name { get { return this.data.name; } }
		public string description { get { return this.data.description; } }
		public int sequence { get { return this.data.sequence; } }
		public bool isComplete { get { return this.data.is_complete; } }
		public string background { get { return this.data.background; } }
		public EndContentMissionDetailInfo detail { get; private set; }
		public RewardDto rewards { get { return this.data.rewards; } }
		public ConditionDto conditions { get { return this.data.conditions; } }
	}
}
