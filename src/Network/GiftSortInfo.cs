/*
 * Read-only view of one sorted gift list record. Unlike GiftInfo, it returns the description
 * unchanged and passes time through without dropping zero terms.
 */
using Dalnomex.Api;

namespace Network
{
	public class GiftSortInfo
	{
		private GiftSortListListResponseData _dto;

		public string giftId => _dto.gift_id;

		public string senderId => _dto.sender_id;

		public string name => _dto.name;

		public string description => _dto.description;

		public bool isReceivable => _dto.is_receivable;

		public string errCode => _dto.err_code;

		public RewardDto rewards => _dto.rewards;

		public GiftSortListListTimeResponseData time => _dto.time;

		public GiftSortInfo(GiftSortListListResponseData dto)
		{
			_dto = dto;
		}
	}
}
