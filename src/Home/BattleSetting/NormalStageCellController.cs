/*
 * Fills one normal stage row. It loads the boss background in the background and sets the row
 * height and key box for key-consuming stages. It also sets the title and stamina cost, the
 * attribute animation, the weapon icons, the lock overlay, the first-time reward thumbnail and the
 * clear, new and no-support markers. Setup can run again when the row is reused: it kills the
 * earlier attribute tween, builds the reward thumbnail only once and then updates it, and sets
 * each toggle both on and off. SetStageTexture is the load callback, and OnDestroy stops the
 * running tween.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Network;
using UnityEngine;

namespace Home.BattleSetting
{
	/// <summary>
	/// バトルソロ 獣神化クエスト選択画面での通常セル
	/// </summary>
	public class NormalStageCellController : MonoBehaviourExtend
	{
		private const int CELL_NORMAL_HEIGHT = 132;
		private const int CELL_ADDKEYINFO_HEIGHT = 168;

		[SerializeField] protected UISprite newSprite = null;
		[SerializeField] protected UISprite clearIcon = null;
		[SerializeField] protected UIWidget thumbBase = null;
		[SerializeField] protected UISprite attrIcon = null;
		[SerializeField] protected UILabel title = null;
		[SerializeField] protected UILabel cost = null;
		[SerializeField] protected ListCellLockedScreen lockedScreen = null;
		[SerializeField] protected UISprite noSupporter = null;
		[SerializeField] protected UISprite clearBg = null;
		[SerializeField] private UIWidget bgWidget = null;

		//武器
        [SerializeField] protected List<UISprite> weaponIcon = null;
        [SerializeField] protected UILabel weaponLabel = null;

		//ボス設定用
        [SerializeField] protected UITexture bossTex = null;
        [SerializeField] protected TextureAssetLoader bossTexLoader = null;

		//合言葉クエスト
		[SerializeField] protected UIWidget keyBox = null;
		[SerializeField] protected TextureAssetLoader keyTexLoader = null;
		[SerializeField] protected UILabel keyItemName = null;
		[SerializeField] protected UILabel keyItemValue = null;

		[SerializeField] private UIWidget rootWidget = null;
		private DalnomexThumbnailController _rewardThumb;
		private DG.Tweening.Sequence _attrSeq;

		protected bool hasStageTexture = false;

		public NormalStageCellController()
		{
		}

		public void Setup(StageInfo stage, Difficulty difficulty, UserStageInfo userStage)
		{
			//ボステクスチャ
			this.bossTex.enabled = false;
            hasStageTexture = !String.IsNullOrEmpty(stage.background);
            if (hasStageTexture)
			    this.bossTexLoader.LoadAsset(stage.background, SetStageTexture);

			var keyQCond = (stage.mode != null && stage.mode.keyQuantity > 0);
			// The 36 px difference between 168 and 132 matches the 176 against 140 row sizes in
			// the virtual cell.
			rootWidget.height = keyQCond ? CELL_ADDKEYINFO_HEIGHT : CELL_NORMAL_HEIGHT;

			//合言葉BOX
			if (this.keyBox != null)
			{
				this.keyBox.gameObject.SetActive(keyQCond);
				if (keyQCond)
				{
					string key = stage.area.keyItemId;
					//アイコン表示
					this.keyTexLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(key), null);
					var keyMaster = DalnomexDataManager.GetMaster().GetKeyItem(key);
					var keyUser = DalnomexDataManager.GetUser().GetUserKeyItem(key);
					// A player with no record for this key item counts as owning zero.
					int ownQty = (keyUser == null) ? 0 : keyUser.quantity;
					//消費量計算
					string keyCost = stage.mode.keyQuantity.ToString();
					// If the stage needs more keys than the player owns (for example 3 needed, 1
					// owned), the plain count is replaced by the localized error text built with
					// the required 3.
					if (stage.mode.keyQuantity > ownQty)
						keyCost = Localize.Get("home.keyquest.useitem.error", stage.mode.keyQuantity);
					//アイテム名表示
					this.keyItemName.text = (keyMaster == null) ? string.Empty : keyMaster.name;
					this.keyItemValue.text = Localize.Get("home.keyquest.useitem.value", keyCost, ownQty);
				}
			}

			//ステージ名
			this.title.text = stage.name;

			//スタミナ消費
			this.cost.text = Localize.Get("home.card_stage.consumption_stamina", stage.consumptionStamina);
			
			//属性有効拡張
			if (this._attrSeq != null)
			{
                // The previous sequence is killed before a new one is made, so a reused row never
                // runs two animations on the same icon.
                DG.Tweening.TweenExtensions.Kill(this._attrSeq, false);
				this._attrSeq = null;
			}
            _attrSeq = QuestHelper.CreateAttrIconAnimation(attrIcon, stage.attributes);

            //武器有効拡張
            if (stage.weaponTypes != null &&
                weaponIcon.Count > 0 && 
                stage.weaponTypes.Count > 0)
            {
                weaponLabel.gameObject.SetActive(true);
                // iconCount is the last valid weapon index. With 2 weapon types and 4 icon slots
                // it is 1: slots 0 and 1 show icons and slots 2 and 3 are hidden. Weapon types
                // beyond the number of slots are not shown.
                int iconCount = stage.weaponTypes.Count - 1;
                for (int i = 0; i < weaponIcon.Count; i++)
                {
                    if (iconCount >= i)
                    {
                        weaponIcon[i].gameObject.SetActive(true);
                        weaponIcon[i].spriteName = GameEnumExtend.GetIconNameS(stage.weaponTypes[i]);
                    }
                    else
                    {
                        weaponIcon[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                weaponLabel.gameObject.SetActive(false);
                weaponIcon.ForEach((weaponSprite) => {
                    weaponSprite.gameObject.SetActive(false);
                });
            }

			//ロック状態の反映
			if (userStage.isChallengeable)
			{
				this.lockedScreen.Disable();
				bgWidget.alpha = 1.0f;
			}
			else
			{
				this.lockedScreen.Enable(QuestHelper.GetLockedDescription(stage));
				// A stage with no conditions passes a null condition to CheckCondition.
				var condition = stage.conditions == null ? null : stage.conditions.stage_not_cleared;
				// A failed condition gives the full lock with the background dimmed to 0.3.
				// Otherwise the check type is used at full alpha.
				var islock = !DalnomexConditionUtility.CheckCondition(condition);
				this.lockedScreen.SetType(islock ? ListCellLockedScreen.LockType.LOCK : ListCellLockedScreen.LockType.CHECK);
				bgWidget.alpha = islock ? 0.3f : 1.0f;
			}

			//報酬表示
			if (_rewardThumb == null)
			{
				_rewardThumb = DalnomexThumbnailController.Create(thumbBase.gameObject, thumbBase.width);
				_rewardThumb.SetDepthWithRoot(thumbBase.depth);
				_rewardThumb.ActiveDetailWindow(true);
			}

			// The reward thumbnail is shown only when first-time rewards exist, have a normal
			// entry and count above zero. Otherwise the whole base is hidden.
			if (stage.firstTimeRewards != null && stage.firstTimeRewards.normal != null &&
				RewardHelper.GetRewardCount(stage.firstTimeRewards) > 0)
			{
				_rewardThumb.UpdateReward(stage.firstTimeRewards);
				_rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);
				this.thumbBase.gameObject.SetActive(true);
			}
			else
			{
				this.thumbBase.gameObject.SetActive(false);
			}
			
			//クリアアイコン表示
			this.clearIcon.gameObject.SetActive(userStage.status == UserStageStatusType.CLEAR);
            this.clearBg.gameObject.SetActive(userStage.status == UserStageStatusType.CLEAR);

			//NEWアイコン
			this.newSprite.gameObject.SetActive(userStage.status == UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable);

			//サポートキャラなし
			this.noSupporter.gameObject.SetActive(stage.mode.isNoSupport);
		}

		protected void SetStageTexture(bool success)
		{
			// If the row was reused for a stage without a background, a late callback from an
			// earlier load keeps the texture hidden.
			this.bossTex.enabled = (!hasStageTexture) ? false : success;
		}

		private void OnDestroy()
		{
			if (this._attrSeq != null)
			{
                // Stops the attribute sequence so it does not keep animating after this object is
                // destroyed.
                DG.Tweening.TweenExtensions.Kill(this._attrSeq);
			}
		}
	}
}
