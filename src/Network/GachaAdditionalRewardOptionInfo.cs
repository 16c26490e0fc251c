/*
 * Carries display data for a gacha's additional reward option.
 */
using Dalnomex.Api;

namespace Network
{
	public class GachaAdditionalRewardOptionInfo
	{
		public string resourceId { get; private set; }

		public string balloonText { get; private set; }

		public RewardDto hideRewards { get; private set; }

		/// <summary>
		/// Placeholder that GachaSlotInfo uses when the response has no option, so callers get
		/// empty strings and a null hideRewards instead of a null object.
		/// </summary>
		public GachaAdditionalRewardOptionInfo()
		{
			resourceId = string.Empty;
			balloonText = string.Empty;
			hideRewards = null;
		}

		public GachaAdditionalRewardOptionInfo(GachaAdditionalRewardOptionResponseData data)
		{
			resourceId = data.resource_id;
			balloonText = data.balloon_text;
			hideRewards = data.hide_rewards;
		}
	}
}
