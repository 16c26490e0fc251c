/*
 * Wraps one gacha master record and prepares its nested parts once. The texts are copied into a
 * new list, the additional reward option is always present, and the additional box stays null when
 * the response has none.
 */
using System.Collections.Generic;
using GameEnum;
using Dalnomex.Api;

namespace Network
{
	public class GachaSlotInfo
	{
		private GachaMasterResponseData dto { get; set; }

		public string gachaId => dto.gacha_id;

		public string name => dto.name;

		public List<string> texts { get; private set; }

		public GachaLabelColor labelColor => dto.label_color;

		public int step => dto.step;

		public RewardDto additionalReward => dto.additional_reward;

		public GachaAdditionalRewardOptionInfo additionalRewardOption { get; private set; }

		public GachaAdditionalBoxInfo additionalBoxInfo { get; private set; }

		public string nextAdditionalRewardGachaId => dto.next_additional_reward_gacha_id;

		public GachaSlotInfo(GachaMasterResponseData dto)
		{
			this.dto = dto;
			texts = new List<string>();
			if (dto.texts != null)
			{
				// AddRange copies the string references into a separate list, so adding to or
				// removing from texts leaves dto.texts untouched.
				texts.AddRange(dto.texts);
			}
			if (dto.additional_reward_option != null)
			{
				additionalRewardOption = new GachaAdditionalRewardOptionInfo(dto.additional_reward_option);
			}
			else
			{
				// The else branch keeps additionalRewardOption non-null, so readers need no null
				// check for it.
				additionalRewardOption = new GachaAdditionalRewardOptionInfo();
			}
			if (dto.additional_box_gacha != null)
			{
				additionalBoxInfo = new GachaAdditionalBoxInfo(dto.additional_box_gacha);
			}
		}
	}
}
