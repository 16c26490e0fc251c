/*
 * Draws one intimacy-level reward row of a list from its virtual cell data. It rebuilds one child
 * item per reward and dims and marks rewards already obtained. When a reward is still out of
 * reach, it shows a lock screen with the required level.
 */
namespace Home
{
	using Network;
	using UnityEngine;
	using TalsaRa;

	public class IntimacyRewardRealCell : RewardListRealCell
	{
		protected const float ITEM_OBTAINED_ALPHA = 0.5f;

		[SerializeField]
		protected UILabel _level;
		[SerializeField]
		protected UISprite _iconObtained;
		[SerializeField]
		protected ListCellLockedScreen _lockedScreenBase;

		public static IntimacyRewardRealCell Create(IntimacyRewardRealCell prefab)
		{
			return Instantiate(prefab);
		}
		
		protected override void UpdateCellView (ListVirtualCellBase newCellData) {
			IntimacyRewardVirtualCell cell = newCellData as IntimacyRewardVirtualCell;
			// Cells of any other data type leave the view unchanged.
			if (cell == null) 
			{
				return;
			}

			//古い子を削除
			for(int i = 0; i < this.items.Count; i++) {
				DestroyImmediate(items[i].gameObject);
				items[i] = null;
			}
			items.Clear();

			IntimacyRewardInfo intimacyReward = cell.intimacyReward;
			int currentHeight = 58;
			var intimacyLevel = DalnomexDataManager.GetUser().GetUserCharacter(intimacyReward.characterId).intimacy.level;
			float alpha = 1.0f;
			// The row is dimmed with the obtained icon only when items were obtained and the level
			// requirement is met; every other case draws at full opacity.
			if (cell.hasObtainedItems && intimacyLevel >= intimacyReward.intimacyLevel)
			{
				alpha = ITEM_OBTAINED_ALPHA;
				_iconObtained.gameObject.SetActive(true);
			}
			else
			{
				_iconObtained.gameObject.SetActive(false);
			}
			
			// The row is locked only when nothing was obtained and the character's intimacy level
			// is still below the requirement; for example, level 3 against a requirement of 5
			// shows the condition text with 5.
			if (!cell.hasObtainedItems && intimacyLevel < intimacyReward.intimacyLevel)
			{
				_lockedScreenBase.Enable(string.Format(Localize.Get("storymap.mainlist.condition"), intimacyReward.intimacyLevel));
			}
			else
			{
				_lockedScreenBase.Disable();
			}
			
			_level.text = Localize.Get("storymap.intimacy_level", intimacyReward.intimacyLevel);
			_level.alpha = alpha;

			foreach (var item in intimacyReward.rewards)
			{
				IntimacyRewardItem rewardGetListCell = _CreateCell();
				rewardGetListCell.SetupCellParam(item);
				rewardGetListCell.SetAlpha(alpha);
				rewardGetListCell.SetVerticalAnchor(this.transform, currentHeight);
				this.items.Add(rewardGetListCell);

				currentHeight += 70;
			}
			
			// 下のラインぶん高くする
			currentHeight += 8;
			
			// Height grows by 70 per reward from 58, plus 8; two rewards give 58 + 140 + 8 = 206.
			this._base.height = currentHeight;
		}
	}
}
