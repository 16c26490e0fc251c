/*
 * Builds and lays out one row of an achievement reward list, which shows either a score-threshold
 * reward or a grade reward. The virtual cell holds the data, decides the obtained and unlocked
 * flags and works out the row size ahead of time. The real cell is reused for whichever virtual
 * cell it shows: it destroys its previous item children, then creates one item per reward and
 * stacks them downward. Both classes compute height from the same three constants, so the drawn
 * background matches the reserved cell size except for the extra cell margin.
 */
using UnityEngine;
using TalsaRa;

namespace Home
{
	// AchievementRewardRealCell.
	// アチーブメント報酬リストのリアルセル.
	public class AchievementRewardRealCell : IntimacyRewardRealCell
	{
		// 見出しの高さ・報酬1行の高さ・下の余白(親密度報酬セルと同じ寸法)
		const int _titlePaddingTop = RewardListVirtualCell.ITEM_START_POS_Y;
		const int _rewardBottomPadding = RewardListVirtualCell.ITEM_BOTTOM_MARGIN;
		const int ITEM_CELL_PADDING = IntimacyRewardItem.ITEM_CELL_HEIGHT;

		// セルを生成する.
		public static AchievementRewardRealCell Create(AchievementRewardRealCell prefab)
		{
			return GameObject.Instantiate (prefab);
		}

		// Lvのフォントタイプを変更
		public void ChangeLevelFont()
		{
			DalnomexLabelColor fontType = MonoBehaviourExtend.WeakAddComponent<DalnomexLabelColor> (_level.gameObject);
			fontType.UpdateLabelFont (_level, DalnomexLabelColor.ColorType.STRONG_BLUE, true);
		}

		// 報酬情報でセルの中身を更新.
		protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
		{
			// Data that is not an AchievementRewardVirtualCell leaves the cell as it was,
			// including its old items.
			AchievementRewardVirtualCell virtualCell = newCellData as AchievementRewardVirtualCell;

			if(virtualCell == null)
			{
				return;
			}

			// 一旦子オブジェクトを削除
			for( int i = 0; i < items.Count; i++ )
			{
				GameObject.DestroyImmediate(items[i].gameObject);
				items[i] = null;
			}
			items.Clear ();

			float alpha = 1.0f;

			// 受け取っているかどうかでグレーアウト
			if(virtualCell.hasObtainedItems && virtualCell.isObtained)
			{
				alpha = 0.5f;
				_iconObtained.gameObject.SetActive (true);
			}
			else
			{
				_iconObtained.gameObject.SetActive (false);
			}

			if (!virtualCell.hasObtainedItems && !virtualCell.isObtained)
			{
				_lockedScreenBase.Enable (Localize.Get ("home.quest.score_reward.locked"));
			}
			else
			{
				_lockedScreenBase.Disable ();
			}

			// A score reward takes precedence. gradeReward is used only when scoreReward is null,
			// which is the case for cells built with the grade constructor.
			if(virtualCell.scoreReward != null)
			{
				SetScoreReward (virtualCell.scoreReward, alpha);
			}
			else
			{
				SetGradeReward (virtualCell.gradeReward, alpha);
			}
		}

		private void SetScoreReward(Network.EventScoreRewardInfo rInfo, float itemAlpha)
		{
			_level.text = Localize.Get ("home.quest.achievement_score.point",
				TalsaRa.Utility.ConvertCommaNumberString (rInfo.requiredScore));
			_level.alpha = itemAlpha;

			//背景上の相対座標.
			int paddingTop = _titlePaddingTop;
			//IntimacyRewardItemをロードして、fromの子要素に追加するメソッド.
			foreach(var reward in rInfo.rewards)
			{
				IntimacyRewardItem item = _CreateCell ();
				item.SetupCellParam (reward);
				item.SetAlpha (itemAlpha);
				item.SetVerticalAnchor (this.transform, paddingTop);
				items.Add(item);

				// Example with three rewards and item height h: items are anchored at top, top + h
				// and top + 2h, and the background ends at top + 3h plus the bottom margin.
				paddingTop += ITEM_CELL_PADDING;
			}

			paddingTop += _rewardBottomPadding;

			//top基本数値 + アイテム数タテ並びにて底上げ + 次の行がある場合は、ITEM_CELL_PADDING分プラス、なければ、_rewardBottomPaddingプラスして全体の間隔を持たす.
			_base.height = paddingTop;
		}

		private void SetGradeReward(Network.EventGradeRewardInfo rInfo, float itemAlpha)
		{
			_level.text = rInfo.grade.GetRewardTitle ();
			_level.alpha = itemAlpha;

			//背景上の相対座標.
			int paddingTop = _titlePaddingTop;
			//IntimacyRewardItemをロードして、fromの子要素に追加するメソッド.
			foreach(var reward in rInfo.rewardList)
			{
				IntimacyRewardItem item = _CreateCell ();
				item.SetupGradeRewardCellParam (reward);
				item.SetAlpha (itemAlpha);
				item.SetVerticalAnchor (this.transform, paddingTop);
				items.Add(item);

				paddingTop += ITEM_CELL_PADDING;
			}

			paddingTop += _rewardBottomPadding;

			//top基本数値 + アイテム数タテ並びにて底上げ + 次の行がある場合は、ITEM_CELL_PADDING分プラス、なければ、_rewardBottomPaddingプラスして全体の間隔を持たす.
			_base.height = paddingTop;
		}
	}

	public class AchievementRewardVirtualCell : IntimacyRewardVirtualCell
	{
		const int _titlePaddingTop = RewardListVirtualCell.ITEM_START_POS_Y;
		const int _rewardBottomPadding = RewardListVirtualCell.ITEM_BOTTOM_MARGIN;
		const int ITEM_CELL_PADDING = IntimacyRewardItem.ITEM_CELL_HEIGHT;
		const int CELL_PADDING = CELL_MARGIN;

		public Network.EventScoreRewardInfo scoreReward { get; protected set; }
		public Network.EventGradeRewardInfo gradeReward { get; protected set; }
		public bool isObtained { get; protected set; }

		public AchievementRewardVirtualCell(int idx, Network.EventScoreRewardInfo rewardInfo, int score, bool hasObtainedItems = true)
		{
			Index = idx;
			scoreReward = rewardInfo;
			// The reward counts as obtained once the score reaches the requirement; a score of
			// 1000 against a required 1000 is obtained.
			isObtained = score >= rewardInfo.requiredScore;
			this.hasObtainedItems = hasObtainedItems;
			// This is the same sum the real cell assigns to its background, with CELL_PADDING
			// added on top; the width is fixed at 480.
			int rewardHeight = _titlePaddingTop + _rewardBottomPadding + ITEM_CELL_PADDING * rewardInfo.rewards.Count;
			_cellSize = new Vector2 (480f, rewardHeight + CELL_PADDING);
		}

		public AchievementRewardVirtualCell(int idx, Network.EventGradeRewardInfo rewardInfo, int before, int after)
		{
			Index = idx;
			gradeReward = rewardInfo;
			// Both flags compare the grade's integer value with less-or-equal, one against the
			// before value and one against the after value. The real cell greys the row out when
			// both hold and shows the lock when neither does.
			isObtained = before <= (int)rewardInfo.grade;
			hasObtainedItems = after <= (int)rewardInfo.grade;
			int rewardHeight = _titlePaddingTop + _rewardBottomPadding + ITEM_CELL_PADDING * rewardInfo.rewardList.Count;
			_cellSize = new Vector2 (480f, rewardHeight + CELL_PADDING);
		}
	}
}
