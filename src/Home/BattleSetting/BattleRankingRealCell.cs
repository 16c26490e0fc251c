/*
 * Shows one row of the battle ranking list by filling recycled row widgets from a
 * BattleRankingVirtualCell data item. Create instantiates the prefab and stores two callbacks, and
 * Start then wires the profile button to the first of them. Each time the list hands this row a
 * new data item, UpdateCellView rewrites the name, rank, score, crown, thumbnail and attribute
 * colour. When the row shown is the last one the list holds, it fires OnLastIndexLoaded so the
 * owner can fetch the next page.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Home.BattleSetting
{
	/// <summary>
	/// バトルランキングタブの View (A面)
	/// </summary>
	public class BattleRankingRealCell : TalsaRa.ListRealCellBase, IBattleSettingRealCellBase
	{
		//=============================================
		// インスペクタ設定
		//=============================================
		[SerializeField] private UIWidget animationBase;
		[SerializeField] private DalnomexButtonBase profileBtn;
		[SerializeField] private UILabel rankLabel;
		[SerializeField] private UILabel totalScore;
		[SerializeField] private UILabel userName; // スペースが無いのでlongは使わない
		[SerializeField] private UIWidget iconWidget;
		[SerializeField] private UISprite attrBase;
		[SerializeField] private UISprite iconCrown;

		// サムネイル用
		private DalnomexThumbnailController _thumb;

		//=============================================
		// プロパティ
		//=============================================
		public UIWidget animationBaseWidget { get { return animationBase; } }
		/// <summary>
		/// Receives the data item currently shown in this row, so the handler knows which user's
		/// profile to open.
		/// </summary>
		public Action<BattleRankingVirtualCell> OnClickProfileBtn { get; set; }
		/// <summary>
		/// Invoked from UpdateCellView whenever the last row of the list is displayed; it can fire
		/// again each time that row is redisplayed.
		/// </summary>
		public Action OnLastIndexLoaded { get; set; }

		//=============================================
		// 定数
		//=============================================
		private static readonly List<string> CROWN_ICON_NAME = new List<string> {
			"icon_crown_gold", "icon_crown_silver", "icon_crown_bronz"
		};
		//--------------------------------------
		// 生成
		//--------------------------------------
		/// <summary>
		/// バトルランキングBoxの生成
		/// </summary>
		/// <returns>Create.</returns>
		public static BattleRankingRealCell Create(BattleRankingRealCell prefab, Action<BattleRankingVirtualCell> onClickProfileBtn, Action onLastIndexLoaded)
		{
			// The callbacks are set straight after instantiation, before the first UpdateCellView
			// can need them.
			var cell = Instantiate(prefab);
			cell.OnClickProfileBtn = onClickProfileBtn;
			cell.OnLastIndexLoaded = onLastIndexLoaded;
			return cell;
		}
	
		//--------------------------------------
		// MonoBehaviour ライフサイクル
		//--------------------------------------
		void Start () {
			profileBtn.onClick = _OnClickProfileBtn;
		}
		//--------------------------------------
		// イベント関連メソッド
		//--------------------------------------
		/// <summary>
		///  ユーザのプロフィール
		/// </summary>
		private void _OnClickProfileBtn() {
			// The data item is read at click time, so a recycled row reports the user it shows
			// now, not the one it was built for.
			if (OnClickProfileBtn != null) {
				var v = GetVirtualCell() as BattleRankingVirtualCell;
				OnClickProfileBtn(v);
			}
		}

		//--------------------------------------
		// Publicメソッド
		//--------------------------------------
		/// <summary>
		/// list cell table の表示を更新して良い設定を渡されているので、viewを更新する
		/// </summary>
		/// <param name="newCellData">この realListView に相乗りしている ダミーリストのデータ</param>
		protected override void UpdateCellView(TalsaRa.ListVirtualCellBase newCellData) {
			// Kept fixed at true, so the collider check below enables the profile button only for
			// other users' rows.
			var isSelf = true;
			var d = newCellData as BattleRankingVirtualCell;
			userName.text = d.userName;
			rankLabel.text = Localize.Get("tower.floor.userrank", d.ranking);
			totalScore.text = Localize.Get("tower.total_score.label") + " " + Localize.Get("tower.score.value", d.score);
			// Only ranks 1 to 3 get a crown: rank 2 gives index 1, the second sprite. Rank 0,
			// negative ranks and rank 4 or more hide it.
			if (d.ranking > 0 && d.ranking - 1 < CROWN_ICON_NAME.Count) {
				iconCrown.gameObject.SetActive(true);
				iconCrown.spriteName = CROWN_ICON_NAME[d.ranking - 1];
			}
			else {
				iconCrown.gameObject.SetActive(false);
			}
			// The player's own row is dimmed to 0.6 alpha and, on the next line, made unclickable.
			profileBtn.widget.alpha = d.isSelf ? 0.6f : 1f;
			profileBtn.enabledCollider = d.isSelf != isSelf;

			// サムネイル の生成
			if (_thumb == null) {
				// The thumbnail is built once per row and reused for every data item the row later
				// shows; only the card is swapped.
				_thumb = DalnomexThumbnailController.Create(iconWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
				_thumb.SetDepth( iconWidget.depth + 1 ); // iconWidget の depth より 1 大きい depth で生成
				_thumb.SetSize(80);
				_thumb.button.enabledCollider = false;
			}
			
			// カード情報の更新
			_thumb.UpdateCard(d.card);

			// カード属性色を背景に適用 （属性の順序が変わることはないので、配列だが [] で参照可能なはず）
			attrBase.color = GameDefine.ATTRIBUTE_COLOR[d.card.masterCard.attribute];
			
			//----------------------------------------------------
			// 最終索引(一番下)の場合、次のページをリクエストさせる
			//----------------------------------------------------
			int maxIndex = _dragArea.GetCellCount() - 1;
			// maxIndex is the last valid index: with 20 cells it is 19, so showing the row with
			// Index 19 requests the next page.
			if (OnLastIndexLoaded != null && d.Index >= maxIndex) {
				OnLastIndexLoaded();
			}
		}
	}
}
