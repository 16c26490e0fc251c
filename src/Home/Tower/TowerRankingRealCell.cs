/*
 * Reusable row view for the tower ranking list: UpdateCellView takes a TowerRankingVirtualCell and
 * shows the name, rank, total score, a crown for ranks 1 to 3 and the leader card thumbnail tinted
 * by attribute. The profile button hands the currently bound virtual cell to OnClickProfileBtn,
 * and is dimmed and unclickable on the player's own row. Showing a row at or past the last cell
 * index calls OnLastIndexLoaded.
 */
using TalsaRa;
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Tower
{
	/// <summary>
	/// タワーランキングのReal Cell
	/// </summary>
	public class TowerRankingRealCell : ListRealCellBase, Home.BattleSetting.IBattleSettingRealCellBase
	{
		/// <summary>
		/// Indexed by rank minus one, so rank 1 is gold, 2 silver and 3 bronze.
		/// </summary>
		private static readonly List<string> CROWN_ICON_NAME = new List<string> {"icon_crown_gold", "icon_crown_silver", "icon_crown_bronz"};
		
		[SerializeField]
		private UIWidget animationBase;
		/// <summary>Enable時の表示アニメーションを適用するウィジェット</summary>
		public UIWidget animationBaseWidget { get { return animationBase; } }

		public System.Action<TowerRankingVirtualCell> OnClickProfileBtn { get; set; }
		public System.Action OnLastIndexLoaded { get; set; }

		[SerializeField]
		private DalnomexButtonBase profileBtn;
		[SerializeField]
		private UILabel rankLabel;
		[SerializeField]
		private UILabel totalScore;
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
			profileBtn.onClick = _OnClickProfileBtn;
		}

		/// <summary>
		/// Each clone gets its own callbacks; the button itself is wired to them in Start.
		/// </summary>
		public static TowerRankingRealCell Create(TowerRankingRealCell prefab, Action<TowerRankingVirtualCell> onClickProfileBtn, Action onLastIndexLoaded)
		{
			var clone = UnityEngine.Object.Instantiate<TowerRankingRealCell>(prefab);
			clone.OnClickProfileBtn = onClickProfileBtn;
			clone.OnLastIndexLoaded = onLastIndexLoaded;
			return clone;
		}

		/// <summary>
		/// ユーザーアイコンを押した時に呼ばれます。
		/// </summary>
		private void _OnClickProfileBtn()
		{
			if (OnClickProfileBtn != null)
			{
				// Read at click time, so a recycled row reports the entry it shows now.
				TowerRankingVirtualCell vCell = GetVirtualCell() as TowerRankingVirtualCell;
				OnClickProfileBtn(vCell);
			}
		}

		/// <summary>
		/// Cellの表示を更新します。
		/// </summary>
		/// <param name="newCellData">仮想セルデータ</param>
		protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData)
		{
			bool isSelf = true;
 			TowerRankingVirtualCell rankVCell = newCellData as TowerRankingVirtualCell;

			userName.text = rankVCell.rankInfo.name;
			rankLabel.text = Localize.Get("tower.floor.userrank", rankVCell.rankInfo.ranking);
			totalScore.text = Localize.Get("tower.total_score.label") + " " + Localize.Get("tower.score.value", rankVCell.rankInfo.score);
			
			// Example: ranking 2 passes both checks and takes index 1, silver; ranking 0 or 4
			// hides the crown.
			if (rankVCell.rankInfo.ranking > 0 && rankVCell.rankInfo.ranking - 1 < CROWN_ICON_NAME.Count)
			{
				iconCrown.gameObject.SetActive(true);
				iconCrown.spriteName = CROWN_ICON_NAME[rankVCell.rankInfo.ranking - 1];
			}
			else
			{
				iconCrown.gameObject.SetActive(false);
			}



			// The local isSelf is always true, so the collider is enabled exactly when the row is
			// not the player's.
			profileBtn.widget.alpha = (!rankVCell.isSelf) ? 1.0f : 0.6f;
			profileBtn.enabledCollider = !(rankVCell.isSelf == isSelf);

			var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(rankVCell.rankInfo.leaderCardId);
			// If the leader card is not in master data, the thumbnail and tint are left as they
			// were.
			if (cardInfo != null)
			{
				//ThumbSize.SIZE_M
				if (_thumb == null)
				{
					_thumb = DalnomexThumbnailController.Create(iconWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
					_thumb.SetDepth(iconWidget.depth + 1);
					_thumb.SetSize(80);
				}
				_thumb.UpdateCard(cardInfo, rankVCell.rankInfo.leaderCardPhase, rankVCell.rankInfo.leaderCardLevel, false);
				attrBase.color = GameDefine.ATTRIBUTE_COLOR[cardInfo.attribute];
			}

			// Example: with 50 cells the last index is 49, and each update of entry 49 calls
			// OnLastIndexLoaded again.
			int lastCellNumber = _dragArea.GetCellCount() - 1;
			if (OnLastIndexLoaded != null && rankVCell.Index >= lastCellNumber)
			{
				OnLastIndexLoaded();
			}
		}
	}

}
