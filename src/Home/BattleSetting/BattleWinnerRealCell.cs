/*
 * Shows one winner of a stage as a row in a recycled list. Create instantiates the prefab and
 * stores the team-button callback, which Start attaches to the button. UpdateCellView sets the row
 * height from the virtual cell, then fills in the name, a score label worded by quest type, the
 * grade sprite and a leader thumbnail tinted by its attribute. Best-score details are shown only
 * when the virtual cell has them, with parts picked for tower or tower big-boss stages.
 */
using TalsaRa;
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;

namespace Home.BattleSetting
{
	public class BattleWinnerRealCell : ListRealCellBase, IBattleSettingRealCellBase
	{
		[SerializeField] private UIWidget animationBase;
		[SerializeField] private DalnomexButtonBase teamBtn;
		[SerializeField] private UISprite gradeIcon;
		[SerializeField] private UILabel stageScore;
		[SerializeField] private UILabel userName;
		[SerializeField] private UIWidget iconWidget;
		[SerializeField] private UISprite attrBase;
		[SerializeField] private UISprite iconCrown;
		[SerializeField] private UISprite bestScoreBox;
		[SerializeField] private UILabel actionCount;
		[SerializeField] private UILabel maxDamage;
		[SerializeField] private UILabel totalDamage;
		[SerializeField] private List<UIWidget> normalScoreParts;
		[SerializeField] private List<UIWidget> bbScoreParts; 
		 
		private DalnomexThumbnailController _thumb;

		public UIWidget animationBaseWidget
		{
			get { return animationBase; }
		}

		public Action<BattleWinnerVirtualCell> OnClickTeamBtn { get; set; }

		public static BattleWinnerRealCell Create( BattleWinnerRealCell prefab, Action<BattleWinnerVirtualCell> onClickTeamBtn )
		{
			BattleWinnerRealCell cell = Instantiate( prefab );
			cell.OnClickTeamBtn = onClickTeamBtn;
			return cell;
		}

		void Start()
		{
			// Wired in Start, after Create has stored the callback; the callback itself is read
			// only at click time.
			teamBtn.onClick = () => _OnClickTeamBtn();
		}

		private void _OnClickTeamBtn()
		{
			if( OnClickTeamBtn != null )
			{
				// Fetches the virtual cell when pressed, so a recycled row reports the winner it
				// shows now.
				BattleWinnerVirtualCell virtualCell = GetVirtualCell() as BattleWinnerVirtualCell;
				OnClickTeamBtn( virtualCell );
			}
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			var cell = newCellData as BattleWinnerVirtualCell;
			// Sets the height from the virtual cell, 110 or 134, so the taller row has room for
			// the best-score box.
			animationBase.height = Mathf.FloorToInt( cell.CellSize.y );
			userName.text = cell.winner.userName;
			userName.MakePixelPerfect();

			// This comma-formatted score is used by the big-boss and default branches below.
			String stageScoreStr = Localize.Get( "tower.score.value", TalsaRa.Utility.ConvertCommaNumberString( cell.winner.score ) );
			switch( cell.stage.questType )
			{
				case GameEnum.StageQuestType.TOWER:
				case GameEnum.StageQuestType.TOWER_BB:
					stageScore.text = Localize.Get( "tower.stage_score.label" ) + " " + Localize.Get( "tower.score.value" , cell.winner.score );
					break;
				case GameEnum.StageQuestType.BIG_BOSS:
					stageScore.text = Localize.Get( "home.bigboss.result_popup.damage" ) + " " + stageScoreStr;
					break;
				default:
					stageScore.text = Localize.Get( "home.quest_result.score_result.label" ) + " " + stageScoreStr;
					break;
			}
			stageScore.MakePixelPerfect();
			// The crown is always hidden when a row is filled.
			iconCrown.gameObject.SetActive( false );

   			// ランク
			gradeIcon.spriteName = GameEnumExtend.GetSpriteName( cell.winner.grade );

			TowerWinnerCardInfo card = cell.winner.GetLeaderCardInfo();
			if( _thumb == null )
			{
				_thumb = DalnomexThumbnailController.Create( iconWidget.gameObject, iconWidget.width );
				_thumb.SetDepth( iconWidget.depth + 1 );
				// The thumbnail is created once and ignores touches; only teamBtn responds in this
				// row.
				_thumb.button.enabledCollider = false;
				
			}
			_thumb.UpdateCard( card.card );

			attrBase.color = GameDefine.ATTRIBUTE_COLOR[card.card.masterCard.attribute];

			// スコア
			bestScoreBox.gameObject.SetActive(cell.hasBestScore);
			if(cell.hasBestScore)
			{
				actionCount.text = cell.winner.turnCount.ToString();
				maxDamage.text = cell.winner.maxDamage.ToString();
				totalDamage.text = cell.winner.totalDamage.ToString();
				
				if(normalScoreParts != null)
				{
					for(int i = 0; i < normalScoreParts.Count; i++)
					{
						// For quest types other than TOWER and TOWER_BB, both part lists end up
						// hidden.
						normalScoreParts[i].gameObject.SetActive(cell.stage.questType == GameEnum.StageQuestType.TOWER);
					}
				}
				
				if(bbScoreParts != null)
				{
					for(int i = 0; i < bbScoreParts.Count; i++)
					{
						bbScoreParts[i].gameObject.SetActive(cell.stage.questType == GameEnum.StageQuestType.TOWER_BB);
					}
				}
			}
		}
	}
}
