/*
 * Fills one score stage list cell from the stage data and the user's progress for that stage.
 * Start wires the detail button to forward clicks to the assignable OnClickDetailBtn action, and
 * Setup fills the cell's labels, icons, lock screen and reward thumbnail. Setup can run again when
 * the cell is reused, so it replaces the blink sequence and reuses the thumbnail. The boss texture
 * loads asynchronously: Setup hides it and records whether a background exists, and
 * SetStageTexture later reads that flag to decide visibility. OnDestroy kills the blink sequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using GameEnum;

namespace Home.BattleSetting
{
	/// <summary>
	/// スコアステージリストのセルコントローラです.
	/// </summary>
	public class ScoreStageCellController : MonoBehaviourExtend
	{
	
		/// <summary>
		/// Used when stage.mode.keyQuantity is 0 or less; Setup switches to the taller height so
		/// the key item box fits inside the cell.
		/// </summary>
		const int CELL_NORMAL_HEIGHT = 132; // 通常時のセルの高さ
		const int CELL_ADDKEYINFO_HEIGHT = 168; // 鍵アイテム概要に必要なセルの高さ

		/// <summary>
		/// ステージの詳細を表示するボタン.
		/// </summary>
		[SerializeField]
		protected DalnomexButtonBase detailBtn;

		/// <summary>
		/// 開放条件を達成していないステージを覆うロック画面.
		/// </summary>
		[SerializeField]
		protected ListCellLockedScreen lockedScreen;

		/// <summary>
		/// 新着のアイコン.
		/// </summary>
		[SerializeField]
		protected UISprite newIcon;

		/// <summary>
		/// ステージの属性アイコン.
		/// </summary>
		[SerializeField]
		protected UISprite attrIcon;

		/// <summary>
		/// クエストの指定武器アイコン.
		/// </summary>
		[SerializeField]
		protected List<UISprite> weaponIcon = new List<UISprite>();

		/// <summary>
		/// 手持ち武器ラベル.
		/// </summary>
		[SerializeField]
		protected UILabel weaponLabel;

		/// <summary>
		/// ステージの名前.
		/// </summary>
		[SerializeField]
		protected UILabel title;

		/// <summary>
		/// スタミナ消費量.
		/// </summary>
		[SerializeField]
		protected UILabel cost;

		/// <summary>
		/// クリア日アイコン.
		/// </summary>
		[SerializeField]
		protected UISprite clearIcon;

		[SerializeField]
		protected UIWidget thumbBase;
		
		/// <summary>
		/// サポーターなしのアイコン.
		/// </summary>
		[SerializeField]
		protected UISprite noSupporter;

		[SerializeField]
		protected UISprite clearBg;

		[SerializeField]
		protected UITexture bossTex;

		[SerializeField]
		protected TextureAssetLoader bossTexLoader;

		/// <summary>
		/// 鍵アイテム概要のウィジェット.
		/// </summary>
		[SerializeField]
		protected UIWidget keyBox;

		[SerializeField]
		protected TextureAssetLoader keyTexLoader;

		/// <summary>
		/// 鍵アイテム名.テキスト.
		/// </summary>
		[SerializeField]
		protected UILabel keyItemName;

		/// <summary>
		/// 鍵アイテム所持数(08/0100).
		/// </summary>
		[SerializeField]
		protected UILabel keyItemValue;

		/// <summary>
		/// ルートになるウィジェット.
		/// </summary>
		[SerializeField]
		private UIWidget rootWidget;

		/// <summary>
		/// セルで使用しているサムネイル.
		/// </summary>
		/// <value>The thumb.</value>
		private DalnomexThumbnailController _rewardThumb;
		

		/// <summary>
		/// ステージの属性アイコンの点滅Tween.
		/// </summary>
		/// <value>The attribute seq.</value>
		private Sequence _attrSeq;




		/// <summary>
		/// Gets or sets the on click detail button.
		/// </summary>
		/// <value>The on click detail button.</value>
		public Action OnClickDetailBtn {
			get;
			set;
		}


		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			// Clicks go through _OnClickDetailBtn, which reads OnClickDetailBtn at click time, so
			// the handler can be assigned or replaced after Start without rewiring the button.
			detailBtn.onClick = _OnClickDetailBtn;
		}
		
		
		
		/// <summary>
		/// スコアステージの情報をセットアップします.
		/// </summary>
		/// <param name="stage">Stage.</param>
		/// <param name="userStage">User stage.</param>
		public void Setup(Network.StageInfo stage, Difficulty difficulty, Network.UserStageInfo userStage)
		{
			// Hidden first so a reused cell does not keep showing the previous stage's image while
			// the new one loads; SetStageTexture enables it again.
			bossTex.enabled = false;

			// Kept in a field because SetStageTexture reads it when the load callback fires.
			hasStageTexture = !string.IsNullOrEmpty (stage.background);
			if (hasStageTexture) {
				bossTexLoader.LoadAsset(stage.background, SetStageTexture);
			}

			// 鍵アイテム概要を表示するかどうか
			var showKeyInfo = stage.mode.keyQuantity > 0;
			
			// For example, keyQuantity 3 gives height 168 and keyQuantity 0 gives 132.
			rootWidget.height = showKeyInfo ? CELL_ADDKEYINFO_HEIGHT : CELL_NORMAL_HEIGHT;

			// 鍵アイテム概要を更新します。
			if(keyBox != null)
			{
				keyBox.gameObject.SetActive(showKeyInfo);
				if(showKeyInfo)
				{
					var keyItemId = stage.area.keyItemId;
					this.keyTexLoader.LoadAsset( DalnomexResourceDefine.Image.GetItemIcon(keyItemId), null );

					// Either lookup may return null; the name then becomes empty and the held
					// count becomes 0.
					var keyItemInfo = DalnomexDataManager.GetMaster().GetKeyItem(keyItemId);
					var userKeyItemInfo = DalnomexDataManager.GetUser().GetUserKeyItem(keyItemId);
					var itemHave = userKeyItemInfo == null ? 0 : userKeyItemInfo.quantity;
					var itemNeed = stage.mode.keyQuantity.ToString();
					// Example: need 5, hold 2, so itemNeed becomes the localized error text built
					// from 5 and the label shows it with 2; holding 5 or more leaves the plain
					// "5".
					if(stage.mode.keyQuantity > itemHave )
					{
						itemNeed = Localize.Get( "home.keyquest.useitem.error", stage.mode.keyQuantity );
					}
					keyItemName.text = keyItemInfo == null ? string.Empty : keyItemInfo.name;
					keyItemValue.text = Localize.Get("home.keyquest.useitem.value", itemNeed, itemHave);
				}
			}

			// TextInformation Update.
			title.text = stage.name;
			cost.text = Localize.Get( "home.card_stage.consumption_stamina", stage.consumptionStamina );

			// 属性アイコンのアニメーションをセットアップします。
			if(_attrSeq != null)
			{
				// Kills the old sequence before creating a new one, so two blink tweens never
				// drive the same icon on a reused cell.
				_attrSeq.Kill();
				_attrSeq = null;
			}

			_attrSeq = QuestHelper.CreateAttrIconAnimation(attrIcon, stage.attributes);
			
			
			if (stage.weaponTypes != null && 0 < weaponIcon.Count && 0 < stage.weaponTypes.Count) {
				weaponLabel.gameObject.SetActive(true);
				
				// This is the last valid index of weaponTypes. With 2 weapon types and 4 icons,
				// icons 0 and 1 show and icons 2 and 3 hide. Weapon types beyond the icon count
				// are not shown.
				var listIndex = stage.weaponTypes.Count - 1;
				for (int i = 0; i < weaponIcon.Count; i++) {
					if(listIndex >= i) {
						weaponIcon[i].gameObject.SetActive(true);
						weaponIcon[i].spriteName = stage.weaponTypes[i].GetIconNameS();
					} else {
						weaponIcon[i].gameObject.SetActive(false);
					}
				}
			} else {
				weaponLabel.gameObject.SetActive(false);
				weaponIcon.ForEach(weaponSprite => weaponSprite.gameObject.SetActive(false));
			}
			
			if (userStage.isChallengeable) {
				lockedScreen.Disable();
			} else {
				lockedScreen.Enable(QuestHelper.GetLockedDescription(stage));
			}
			
			
			// Created only on the first Setup of this cell; later calls only update its rewards.
			if (_rewardThumb == null) {
				_rewardThumb = DalnomexThumbnailController.Create(thumbBase.gameObject, thumbBase.width);
				_rewardThumb.SetDepthWithRoot(thumbBase.depth);
				_rewardThumb.ActiveDetailWindow(true);
			}
			// Needs both firstTimeRewards and its normal entry; otherwise the whole thumbnail area
			// is hidden.
			if (stage.firstTimeRewards != null && stage.firstTimeRewards.normal != null) {
				_rewardThumb.UpdateReward(stage.firstTimeRewards);
				_rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);
				thumbBase.gameObject.SetActive(true);
			} else {
				// ドロップ報酬がないとき
				thumbBase.gameObject.SetActive(false);
			}
			
			if (userStage.status == UserStageStatusType.CLEAR) {
				clearIcon.gameObject.SetActive(true);
				// The grade sprite is set only for cleared stages; other statuses hide the icon
				// and its background.
				clearIcon.spriteName = userStage.grade.GetSpriteName();
				clearBg.gameObject.SetActive(true);
			} else {
				clearIcon.gameObject.SetActive(false);
				clearBg.gameObject.SetActive(false);
			}
			
			// Shows only when the stage is unchallenged and challengeable, so a locked stage never
			// shows the new icon.
			newIcon.gameObject.SetActive(userStage.status == UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable);
			
			noSupporter.gameObject.SetActive(stage.mode.isNoSupport);
		}

		protected bool hasStageTexture;
		protected void SetStageTexture(bool success){
			// If a later Setup switched to a stage with no background, a callback from an earlier
			// load cannot make the texture visible.
			bossTex.enabled = hasStageTexture ? success : false;
		}

		/// <summary>
		/// クエストセルが破棄されるときに呼び出されます。
		/// </summary>
		void OnDestroy()
		{
			if (_attrSeq != null) {
				// Stops the blink sequence together with the cell.
				_attrSeq.Kill();
			}
		}
		
		/// <summary>
		/// 詳細ボタンを押したとき
		/// </summary>
		private void _OnClickDetailBtn()
		{
			// No handler may be assigned, in which case the click is ignored.
			if (null != OnClickDetailBtn) {
                OnClickDetailBtn();
			}
		}
	}
}
