/*
 * Copies one prize entry of an additional gacha box into read-only properties. The sequence is
 * stored as received; GachaAdditionalBoxInfo keeps response order rather than sorting by it.
 */
using Dalnomex.Api;

namespace Network
{
	public class GachaAdditionalBoxPrizeInfo
	{
		public string prizeId { get; private set; }

		public string resourceId { get; private set; }

		public string text { get; private set; }

		public int sequence { get; private set; }

		public RewardDto hideRewards { get; private set; }

		public RewardDto reward { get; private set; }

		public int quantity { get; private set; }

		public GachaAdditionalBoxPrizeInfo(GachaAdditionalBoxGachaPrizeListResponseData data)
		{
			prizeId = data.prize_id;
			resourceId = data.resource_id;
			text = data.text;
			sequence = data.sequence;
			hideRewards = data.hide_rewards;
			reward = data.reward;
			quantity = data.quantity;
		}
	}
}
