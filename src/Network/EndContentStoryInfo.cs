/*
 * Read-only wrapper over an end-content story master record; every property reads the held record
 * on access, and nothing is validated or cached here.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentStoryInfo
	{
		EcStoryMasterResponseData data = null;

		/// <summary>
		/// EndContentStoryInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツストーリー情報。</param>
		public EndContentStoryInfo(EcStoryMasterResponseData data)
		{
			this.data = data;
		}

		public string ecStoryId { get { return this.data.ec_story_id; } }
		public string ecId { get { return this.data.ec_id; } }
		public string title { get { return this.data.title; } }
		public string description { get { return this.data.description; } }
		public int sequence { get { return this.data.sequence; } }
		public bool isForcedStory { get { return this.data.is_forced_story; } }
		public string storyDataId { get { return this.data.story_data_id; } }
		public bool vr { get { return this.data.vr; } }
		public string background { get { return this.data.background; } }
		/// <summary>
		/// rewards maps to first_time_reward, the only reward field this wrapper exposes.
		/// </summary>
		public RewardDto rewards { get { return this.data.first_time_reward; } }
	}
}
