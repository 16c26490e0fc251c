/*
 * Reusable row view for the tower winner list: UpdateCellView shows the winner's name, stage
 * score, grade icon and leader card thumbnail with attribute tint, always hiding the crown, and
 * the team button hands the currently bound TowerWinnerVirtualCell to OnClickTeamBtn.
 */
using TalsaRa;
using Network;
using System;
using UnityEngine;

namespace Home.Tower
{
	/// <summary>
	/// 決着優勝者一覧のReal Cell
	/// </summary>
	public class TowerWinnerRealCell : ListRealCellBase, Home.BattleSetting.IBattleSettingRealCellBase
	{
		[SerializeField]
		private UIWidget animationBase;
		/// <summary>Enable時の表示アニメーションを適用するウィジェット</summary>
		public UIWidget animationBaseWidget { get { return animationBase; } }

		public System.Action<TowerWinnerVirtualCell> OnClickTeamBtn { get; set; }

		[SerializeField]
		private DalnomexButtonBase teamBtn;
		[SerializeField]
		private UISprite gradeIcon;
		[SerializeField]
		private UILabel stageScore;
		[SerializeField]
		private UILabel userName;
		[SerializeField]
		private UIWidget iconWidget;
		[SerializeField]
		private UISprite attrBase;
		[SerializeField]
		private UISprite iconCrown;

		private DalnomexThumbnailController _thumb;

		// Start is called just before any of the Update methods is called the first time.
		private void Start()
		{
			teamBtn.onClick = _OnClickTeamBtn;
		}

		public static TowerWinnerRealCell Create(TowerWinnerRealCell prefab, Action<TowerWinnerVirtualCell> onClickTeamBtn)
		{
			var clone = UnityEngine.Object.Instantiate<TowerWinnerRealCell>(prefab);
			clone.OnClickTeamBtn = onClickTeamBtn;
			return clone;
		}

		/// <summary>
		/// ユーザーアイコンを押した時に呼ばれます。
		/// </summary>
		private void _OnClickTeamBtn()
		{
			if (OnClickTeamBtn != null)
			{
				// Read at click time so a recycled row reports the winner it currently shows.
				TowerWinnerVirtualCell vCell = GetVirtualCell() as TowerWinnerVirtualCell;
				OnClickTeamBtn(vCell);
			}
		}

		/// <summary>
		/// Cellの表示を更新します。
		/// </summary>
		/// <param name="newCellData">仮想セルデータ</param>
		protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
		{
			TowerWinnerVirtualCell winnerVCell = newCellData as TowerWinnerVirtualCell;

			userName.text = winnerVCell.winner.userName;
			// Each label is resized to its new text right after it is set.
			userName.MakePixelPerfect();
			stageScore.text = Localize.Get("tower.stage_score.label") + " " + Localize.Get("tower.score.value", winnerVCell.winner.score);
			stageScore.MakePixelPerfect();
			iconCrown.gameObject.SetActive(false);

			//Grade
			gradeIcon.spriteName = GameEnumExtend.GetSpriteName(winnerVCell.winner.grade);

			// Precondition: the winner must have a leader card that exists in master data, since
			// cardInfo is used below without a null check.
			TowerWinnerCardInfo leaderCardInfo = winnerVCell.winner.GetLeaderCardInfo();
			CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(leaderCardInfo.cardId);
			//ThumbSize.SIZE_M
			if (_thumb == null)
			{
				_thumb = DalnomexThumbnailController.Create(iconWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
				_thumb.SetDepth(iconWidget.depth + 1);
				_thumb.SetSize(80);
			}
			_thumb.UpdateCard(cardInfo, leaderCardInfo.phase, leaderCardInfo.level, false);
			attrBase.color = GameDefine.ATTRIBUTE_COLOR[cardInfo.attribute];
		}


	}

}
