/*
 * Recycled list row for stage selection. Create clones a prefab and stores the selection callback.
 * Start routes the base click action to OnClickCell, which passes the bound virtual cell to that
 * callback only for challengeable stages. UpdateCellView shows either the story sub-view or the
 * normal sub-view, picked by stage mode, and fills it from the virtual cell's stage, user progress
 * and difficulty.
 */
using System;
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Network;
using UnityEngine;

namespace Home.BattleSetting
{
	public class BattleStageRealCell : ListRealCellBase, IBattleSettingRealCellBase
	{
		[SerializeField] private UIWidget animationBase = null;
		[SerializeField] protected NormalStageCellController normalStageCell = null;
		[SerializeField] protected StoryStageCellController storyStageCell = null;

		public BattleStageRealCell()
		{
		}

		public UIWidget animationBaseWidget { get { return this.animationBase; } }
		
		public Action<BattleStageVirtualCell> OnSelectCell { get; set; }

		public static BattleStageRealCell Create(BattleStageRealCell prefab, Action<BattleStageVirtualCell> onClickCell)
		{
			var realCell = UnityEngine.Object.Instantiate<BattleStageRealCell>(prefab);
			realCell.OnSelectCell = onClickCell;
			return realCell;
		}

		// Use this for initialization
		void Start()
		{
			base.ClickAction = OnClickCell;
		}

		protected void OnClickCell(ListRealCellBase cellBase)
		{
			var cell = this.GetVirtualCell() as BattleStageVirtualCell;

			// Clicks on stages that cannot be challenged are dropped, and the callback is never
			// invoked.
			if (!cell.userStage.isChallengeable)
				return;

			if(this.OnSelectCell != null)
				this.OnSelectCell(cell);
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			var cell = newCellData as BattleStageVirtualCell;
			// Data of any other type leaves the row showing what it showed before.
			if (cell == null)
				return;

			var stage = cell.stage;
			// Story stages use their own sub-view, which takes no difficulty. Every other mode
			// uses the normal sub-view. The unused sub-view is hidden, so a reused row never shows
			// both.
			if (stage.mode.type == StageMode.STORY)
			{
				this.normalStageCell.gameObject.SetActive(false);
				this.storyStageCell.gameObject.SetActive(true);
				this.storyStageCell.Setup(stage, cell.userStage);
			}
			else
			{
				this.storyStageCell.gameObject.SetActive(false);
				this.normalStageCell.gameObject.SetActive(true);
				this.normalStageCell.Setup(stage, cell.difficulty, cell.userStage);
			}
		}
	}
}
