/*
 * Read-only view of one gift history record; every property reads straight from the wrapped
 * record, so nothing is copied or checked at construction.
 */
using Dalnomex.Api;

namespace Network
{
	public class GiftHistoryInfo
	{
		private GiftHistoryListResponseData _dto;

		public string giftId => _dto.gift_id;

		public string senderId => _dto.sender_id;

		public string name => _dto.name;

		public string description => _dto.description;

		public RewardDto rewards => _dto.rewards;

		public GiftHistoryListTimeResponseData time => _dto.time;

		public GiftHistoryInfo(GiftHistoryListResponseData dto)
		{
			_dto = dto;
		}
	}
}
