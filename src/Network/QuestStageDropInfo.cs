/*
 * Wraps one stage's drop-reward entry. It keeps the stage ID, resolves stage master data on each
 * access, and splits the normal drop rewards into separate RewardDto entries sorted for display by
 * GetRewardSequence.
 */
using System;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// クエストステージ情報
	/// </summary>
	public class QuestStageDropInfo
	{
		/// <summary>
		/// ステージID
		/// </summary>
		public string stageId
		{
			get; 
			private set;
		}

		/// <summary>
		/// ステージ定義データ
		/// </summary>
		public StageInfo stage { get { return DalnomexDataManager.GetMaster().GetStageInfo(stageId); } }

		/// <summary>
		/// ドロップ報酬
		/// </summary>
		public List<Dalnomex.Api.RewardDto> rewards
		{
			get; 
			private set;
		}

		/// <summary>
		/// ドロップ報酬の数
		/// </summary>
		public int rewardCount
		{
			get { return rewards == null ? 0 : rewards.Count; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestStageDropInfo(Dalnomex.Api.QuestGetDropRewardsListListResponseData dto)
		{
			this.stageId = dto.stage_id;
			if (dto.drop_rewards != null)
			{
				this.rewards = Network.RewardHelper.Divide(dto.drop_rewards.normal);
				// Sorts ascending by sequence, so exchange materials come first, then abilities,
				// then items, with other types and null entries after them.
				this.rewards.Sort((l, r) => GetRewardSequence(l) - GetRewardSequence(r));
			}
			else
			{
				this.rewards = new List<Dalnomex.Api.RewardDto>();
			}
		}

		/// <summary>
		/// 報酬の並び順を取得する
		/// </summary>
		private int GetRewardSequence(Dalnomex.Api.RewardDto reward)
		{
			// Null entries sort last with 999; any type not matched below falls to 300.
			if (reward == null || reward.normal == null)
			{
				return 999;
			}
			else if (RewardHelper.HasExchangeMaterialReward(reward))
			{
				return 0;
			}
			else if (RewardHelper.HasAbilityReward(reward))
			{
				Dalnomex.Api.RewardNormalAbilityResponseData ability = reward.normal.ability[0];
				// アビリティ（10-49：レア度の逆、50：誤表示、51-90：外部登録アビ）
				int order = 10;
				// Ability order is 10, plus the distance of rarity × 10 from 50, plus the effect
				// type. Example: a rarity value of 2 and an effect type of 3 give 10 + |50 - 20| +
				// 3 = 43.
				return order + UnityEngine.Mathf.Abs(50 - (int)ability.rarity * 10) + (int)ability.effect_type;
			}
			else if (RewardHelper.HasItemReward(reward))
			{
				ItemInfo itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(reward.normal.item[0].item_id);
				// アイテム（100* ：インデックス順 + 1* ： 同時原石(10) + 2* ： 限界解放素材(20)）
				int order = 100 + itemInfo.sequence;
				// Item categories other than these three fall through to 300.
				switch (itemInfo.effect.category)
				{
					case GameEnum.ItemCategory.CARD_EXP:
						return order;
					case GameEnum.ItemCategory.SKILL_LEVEL:
						return order + 10;
					case GameEnum.ItemCategory.LIMITBREAK_MATERIAL:
						return order + 20;
				}
			}
			return 300;
		}

	} 
}
