/*
 * Wraps one gift box entry and adds a one-day-only note to its description when that applies.
 */
using Dalnomex.Api;

namespace Network
{
	public class GiftInfo
	{
		private GiftListListResponseData _dto;

		public string giftId => _dto.gift_id;

		public string senderId => _dto.sender_id;

		public string name => _dto.name;

		public string description
		{
			get
			{
				// Appends the one-day-only text when the first normal item reward is marked
				// oneDayOnly and the raw time exists; HasItemReward is tested first, so item[0] is
				// indexed only after that check.
				if (RewardHelper.HasItemReward(rewards, GameEnum.RewardCategory.NORMAL) && DalnomexDataManager.GetMaster().GetItemInfo(rewards.normal.item[0].item_id).oneDayOnly && _dto.time != null)
				{
					return _dto.description + ItemHelper.CreateOneDayOnlyText(_dto.time.create);
				}
				return _dto.description;
			}
		}

		public GiftListListTimeResponseData time { get; private set; }

		public bool isReceivable => _dto.is_receivable;

		public string errCode => _dto.err_code;

		public RewardDto rewards => _dto.rewards;

		public GiftInfo(GiftListListResponseData dto)
		{
			_dto = dto;
			// The time is kept only when start or end is nonzero: start 0 and end 0 leave time
			// null, while start 0 and end 5 keep it.
			if (_dto != null && _dto.time != null && (_dto.time.end != 0L || _dto.time.start != 0L))
			{
				time = _dto.time;
			}
		}
	}
}
