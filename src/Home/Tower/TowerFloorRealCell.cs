/*
 * Draws one tower floor row in the scrolling list and turns taps into callbacks. Create
 * instantiates the prefab and stores the two handlers, and Start then binds the cell tap and the
 * detail button. UpdateCellView fills the widgets from the TowerFloorVirtualCell it is given.
 * SetAttrIcon animates the attribute icon when a stage has several attributes. Taps on locked
 * floors are dropped here before the content's handler sees them, while the detail button forwards
 * whenever a handler is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using Home.BattleSetting;

namespace Home.Tower
{
	public class TowerFloorRealCell : ListRealCellBase, IBattleSettingRealCellBase
	{
		[SerializeField] private UIWidget animationBase;
		public UIWidget animationBaseWidget { get { return animationBase; } }
		
		[SerializeField] private DalnomexButtonBase _detailBtn;

		[SerializeField] private ListCellLockedScreen _lockedScreen;
		[SerializeField] private UISprite _newIcon;
		[SerializeField] private UISprite _attrIcon;

		[SerializeField] private UILabel _title;
		[SerializeField] private UILabel _cost;
		[SerializeField] private UISprite _clearIcon;

		[SerializeField] private UIWidget _thumbBase;
		[SerializeField] private UISprite _clearBg;
		[SerializeField] protected List<UISprite> weaponIcon;
		[SerializeField] protected UILabel weaponLabel;

		[SerializeField] protected UITexture bossTex;
		[SerializeField] protected TextureAssetLoader bossTexLoader;
		/// <summary>
		/// Created on the first UpdateCellView and reused by later calls.
		/// </summary>
		private DalnomexThumbnailController _rewardThumb;

		/// <summary>
		/// A looping tween for multi-attribute icons. It is killed at the start of each SetAttrIcon
		/// so a previous stage's loop cannot keep changing the icon.
		/// </summary>
		private Sequence attrSeq;

		public Action<TowerFloorVirtualCell> OnSelectCell {get; set;}
		public Action<TowerFloorVirtualCell> OnClickDetailBtn {get; set;}

		public static TowerFloorRealCell Create(TowerFloorRealCell prefab, Action<TowerFloorVirtualCell> onClickCell, Action<TowerFloorVirtualCell> onClickDetail)
		{
			var obj = UnityEngine.Object.Instantiate(prefab);
			obj.OnSelectCell = onClickCell;
			obj.OnClickDetailBtn = onClickDetail;
		    return obj;
		}

		void Start()
		{
			ClickAction = _OnClickCell;
			_detailBtn.onClick = _OnClickDetailBtn;
		}

		/// <summary>
		/// Drops taps on floors whose user stage is not challengeable, so OnSelectCell only
		/// receives unlocked floors; the content's handler checks again.
		/// </summary>
		private void _OnClickCell(ListRealCellBase cellBase)
		{
			var cell = GetVirtualCell() as TowerFloorVirtualCell;
			if(!cell.userStage.isChallengeable) {
				return;
			}
			if (OnSelectCell != null) {
				OnSelectCell(cell);
			}
		}

		private void _OnClickDetailBtn()
		{
			var virtualCell = GetVirtualCell() as TowerFloorVirtualCell;
			if (OnClickDetailBtn != null) {
				OnClickDetailBtn(virtualCell);
			}
		}

		protected override void UpdateCellView (ListVirtualCellBase newCellData)
		{
			// 情報更新
			var cell = newCellData as TowerFloorVirtualCell;
			var stage = cell.stage;

			// The boss texture is hidden first, so new data with no background does not keep the
			// previous image visible.
			bossTex.enabled = false;

			if(!string.IsNullOrEmpty( stage.background)) {
				bossTexLoader.LoadAsset(stage.background, null);
				bossTex.enabled = true;
			}

			_title.text = stage.name;
			SetAttrIcon(stage.attributes);
			_cost.text = Localize.Get("home.card_stage.consumption_stamina", stage.consumptionStamina);

			// Shows one icon per weapon type, up to the number of icon slots. With 3 slots and 2
			// weapon types, slots 0 and 1 show icons and slot 2 is hidden; weapon types beyond the
			// slot count are not shown.
			if (stage.weaponTypes != null && weaponIcon.Count > 0 && stage.weaponTypes.Count > 0) {
				weaponLabel.gameObject.SetActive (true);
				int weaponMax = stage.weaponTypes.Count - 1;
				for (int i = 0; i < weaponIcon.Count; i++) {
					if (weaponMax >= i) {
						weaponIcon [i].gameObject.SetActive (true);
						weaponIcon [i].spriteName = stage.weaponTypes[i].GetIconNameS();
					} else {
						weaponIcon [i].gameObject.SetActive (false);
					}
				}
			} else {
				weaponLabel.gameObject.SetActive (false);
				weaponIcon.ForEach ((UISprite weaponSprite) => {
					weaponSprite.gameObject.SetActive (false);
				});
			}

			var userStage = cell.userStage;

			if(userStage.isChallengeable) {
				_lockedScreen.Disable();
			} else {
				_lockedScreen.Enable(Localize.Get("tower.floor.locked"));
			}

			if(userStage.status == GameEnum.UserStageStatusType.CLEAR) {
				_clearIcon.gameObject.SetActive(true);
				_clearIcon.spriteName = userStage.grade.GetSpriteName();
				_clearBg.gameObject.SetActive(true);
			} else {
				_clearIcon.gameObject.SetActive(false);
				_clearBg.gameObject.SetActive(false);
			}

			if(_rewardThumb == null) {
				_rewardThumb = DalnomexThumbnailController.Create(_thumbBase.gameObject, 60);
				_rewardThumb.SetDepthWithRoot(_thumbBase.depth);
				_rewardThumb.ActiveDetailWindow(true);
			}

			_rewardThumb.UpdateReward(stage.firstTimeRewards);
			_rewardThumb.UpdateRewardExpand(stage.firstTimeRewards);

			// The new icon shows only for a challengeable stage with the not-yet-challenged
			// status.
			_newIcon.enabled = userStage.status == GameEnum.UserStageStatusType.NOT_CALLENGE && userStage.isChallengeable; 
		}

		/// <summary>
		/// No attributes hides the icon, one shows it, and exactly five shows the first attribute's
		/// icon with the true flag. Any other count starts on the last attribute and loops forever:
		/// for each attribute it waits 2 s, fades to 0 in 0.2 s, swaps the sprite and fades back in
		/// 0.2 s. With 2 attributes, one loop takes 4.8 s.
		/// </summary>
		void SetAttrIcon(List<GameEnum.Attribute> attrs)
		{
			if (attrSeq != null) {
				attrSeq.Kill ();
			}
			if (attrs.Count == 0) {
				_attrIcon.enabled = false;
			} else if (attrs.Count == 1) {
				_attrIcon.alpha = 1f;
				_attrIcon.enabled = true;

				_attrIcon.spriteName = attrs [0].GetSmallIconName();
			} else if (attrs.Count == 5) {
				_attrIcon.alpha = 1f;
				_attrIcon.enabled = true;

				_attrIcon.spriteName = attrs [0].GetSmallIconName(true);
			} else {
				_attrIcon.alpha = 1f;
				_attrIcon.enabled = true;

				if (attrSeq != null) {
					attrSeq.Kill ();
				}
				_attrIcon.spriteName = attrs [attrs.Count - 1].GetSmallIconName ();

				attrSeq = DOTween.Sequence ();
				attrs.ForEach ((attr) => {
					attrSeq.AppendInterval (2f);
					attrSeq.Append (DOTween.To (() => {
						return _attrIcon.alpha;
					}, (a) => {
						_attrIcon.alpha = a;
					}, 0.0f, 0.2f));
					attrSeq.AppendCallback (() => {
						_attrIcon.spriteName = attr.GetSmallIconName ();
					});
					attrSeq.Append (DOTween.To (() => {
						return _attrIcon.alpha;
					}, (a) => {
						_attrIcon.alpha = a;
					}, 1.0f, 0.2f));
				});
				attrSeq.SetLoops (-1);
				attrSeq.Play ();
			}
		}		
	}
}
