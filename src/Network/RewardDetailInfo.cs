/*
 * Turns a RewardInfo into two display strings, a name and a reward text, chosen by reward type
 * from localized strings or from master data looked up through DalnomexDataManager.
 * RewardInfo.detailInfo creates it lazily. Passing null, or a type with nothing to show, leaves
 * both strings empty.
 */
namespace Network
{
	/// <summary>
	/// 詳細情報
	/// </summary>
	public class RewardDetailInfo
	{
		public RewardDetailInfo(RewardInfo reward = null)
		{
			// Both strings start empty, so a null reward, a failed master lookup or a type that
			// sets only one of them never exposes null.
			name = string.Empty;
			rewardText = string.Empty;

			if (reward != null)
			{
				this._Initialize(reward);
			}
		}

		public string name { get; private set; }
		public string rewardText { get; private set; }

		/// <summary>
		/// 詳細情報を作る
		/// </summary>
		private void _Initialize(RewardInfo reward)
		{
			switch (reward.type)
			{
				case GameEnum.RewardType.POINT:
					{
						name = Localize.Get(reward.pointType.GetLocalizeBase());
						// Point rewards show the localized point-type name and the raw quantity.
						rewardText = Localize.Get("event.score_reward.popup.count", reward.quantity);
					}
					break;
				// Ability rewards set only name, taken from abilityName, so rewardText stays
				// empty.
				case GameEnum.RewardType.ABILITY:
					{
						// 絆アビリティ名が取れる情報がほしいので直接参照しない
						name = reward.abilityName;
					}
					break;
				case GameEnum.RewardType.CARD:
					{
						CardInfo card = DalnomexDataManager.GetMaster().GetCardInfo(reward.rewardId);
						// When the master card is missing, an error is logged and name stays
						// empty; the other lookups below follow the same pattern.
						if (card != null)
						{
							name = card.name;
						}
						else
						{
							UnityEngine.Debug.LogError("CardData not found." + reward.rewardId);
						}
					}
					break;
				case GameEnum.RewardType.CHARACTER_STORY:
					{
						CharaStoryInfo story = DalnomexDataManager.GetMaster().GetCharaStoryInfo(reward.rewardId);
						// A character story shows a fixed localized label as name, and the episode
						// number with the story title as text.
						if (story != null)
						{
							//　「親密度エピソード」
							name = Localize.Get("charatop.intimacy_story.label");
							//　「第1話 「タイトル」」
                            rewardText = Localize.Get("charatop.intimacy_story.value", story.episodeNumber, story.title);
						}
						else
						{
							UnityEngine.Debug.LogError("StoryData not found." + reward.rewardId);
						}
					}
					break;
				case GameEnum.RewardType.DRESS:
					{
						DressInfo dress = DalnomexDataManager.GetMaster().GetDressInfo(reward.rewardId);
						if (dress != null)
						{
							name = dress.name;
							// Dresses always show a count of 1, whatever quantity the reward
							// holds.
							rewardText = Localize.Get("event.score_reward.popup.count", 1);
						}
						else
						{
							UnityEngine.Debug.LogError("DressData not found." + reward.rewardId);
						}
					}
					break;
				case GameEnum.RewardType.EXCHANGE_MATERIAL:
					{
						ExchangeMaterialInfo material = DalnomexDataManager.GetMaster().GetMaterialInfo(reward.rewardId);
						if (material != null)
						{
							name = material.name;
							// A quantity of 0 or less falls back to min, so quantity 0 with min 3
							// shows 3. Items and key items below use the same rule.
							rewardText = Localize.Get("event.score_reward.popup.count", reward.quantity <= 0 ? reward.min : reward.quantity);
						}
						else
						{
							UnityEngine.Debug.LogError("MaterialData not found." + reward.rewardId);
						}
					}
					break;
				case GameEnum.RewardType.ITEM:
					{
						// アイテム
						ItemInfo item = DalnomexDataManager.GetMaster().GetItemInfo(reward.rewardId);
						if (item != null)
						{
							name = item.name;
							rewardText = Localize.Get("event.score_reward.popup.count", reward.quantity <= 0 ? reward.min : reward.quantity);
						}
						else
						{
							UnityEngine.Debug.LogError("ItemData not found." + reward.rewardId);
						}
					}
					break;
				case GameEnum.RewardType.QUARTZ:
					{
						// クォーツ
						name = Localize.Get("charatop.intimacy_quartz.label");
						rewardText = Localize.Get("event.score_reward.popup.count", reward.quantity);
					}
					break;
				case GameEnum.RewardType.SUBCARD:
					{
						// サブカード
						name = Localize.Get("charatop.intimacy_subcard.label");
						// Subcards also show a fixed count of 1.
						rewardText = Localize.Get("event.score_reward.popup.count", 1);
					}
					break;
				case GameEnum.RewardType.VOICE:
					{
						VoiceInfo voice = DalnomexDataManager.GetMaster().GetVoiceInfo(reward.rewardId);
						if (voice != null)
						{
							// Voices use the voice's category title as name and its description as
							// text.
							name = voice.GetCategoryTitle();
							rewardText = voice.description;
						}
						else
						{
							UnityEngine.Debug.LogError("VoiceData not found." + reward.rewardId);
						}
					}
					break;
					case GameEnum.RewardType.KEYITEM:
					{
						KeyItemInfo keyitem = DalnomexDataManager.GetMaster().GetKeyItem(reward.rewardId);
						if(keyitem != null)
						{
							name = keyitem.name;
							rewardText = Localize.Get("event.score_reward.popup.count", reward.quantity <= 0 ? reward.min : reward.quantity);
						}
						else
						{
							UnityEngine.Debug.LogError("KeyItemData not found." + reward.rewardId);
						}
					}
                    break;
				// NONE and any type not listed reset both strings to empty.
				case GameEnum.RewardType.NONE:
				default:
					{
						name = string.Empty;
						rewardText = string.Empty;
					}
					break;
			}

		}
	}
}
