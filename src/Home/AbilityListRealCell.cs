/*
 * Real list row that shows one ability's virtual cell: icon, overlay for its state, face icon of
 * the character holding it and weapon bonus marker. Instances come from Initialize, which clones a
 * prefab, stores the click callback and adds the face icon loader. UpdateCellView is called with
 * new cell data and redraws every part from it. Clicks pass the current virtual cell to the
 * callback unless the cell is disabled.
 */
using System;
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class AbilityListRealCell : ListRealCellBase
	{
		public UIWidget BaseWidget
		{
			get
			{
				return this._baseWidget;
			}
		}

		/// <summary>
		/// Routes the base list click to _ClickAction.
		/// </summary>
		public void Awake()
		{
			base.ClickAction = new Action<ListRealCellBase>(this._ClickAction);
		}

		/// <summary>
		/// Rows must be made here: UpdateCellView uses _faceIconLoader, which is only added to the
		/// clone in this method.
		/// </summary>
		public static AbilityListRealCell Initialize(AbilityListRealCell obj, Action<AbilityListVirtualCell> callback)
		{
			AbilityListRealCell abilityListRealCell = UnityEngine.Object.Instantiate<AbilityListRealCell>(obj);
			abilityListRealCell._callback = callback;
			abilityListRealCell._faceIconLoader = abilityListRealCell._faceIconTexture.gameObject.AddComponent<TextureAssetLoader>();
			return abilityListRealCell;
		}

		/// <summary>
		/// Disabled cells do nothing: no sound and no callback.
		/// </summary>
		private void _ClickAction(ListRealCellBase cell)
		{
			if (this._callback != null && !this._virtual.Disabled)
			{
				TalsaRa.SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.OK);
				this._callback(this._virtual);
			}
		}

		/// <summary>
		/// Exactly one overlay state is shown: a disabled cell shows the level-max or simple
		/// overlay according to DisabledOverrayType, a selected cell shows the selected overlay,
		/// and any other cell shows none.
		/// </summary>
		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			this._virtual = (newCellData as AbilityListVirtualCell);
			if (this._virtual.Disabled)
			{
				this._selectedOverray.SetActive(false);
				this._levelMaxOverray.SetActive(this._virtual.DisabledOverrayType == AbilityListVirtualCell.OverrayType.LV_MAX);
				this._simpleOverray.SetActive(this._virtual.DisabledOverrayType == AbilityListVirtualCell.OverrayType.SIMPLE);
			}
			else if (this._virtual.IsSelected)
			{
				this._simpleOverray.SetActive(false);
				this._selectedOverray.SetActive(true);
				this._levelMaxOverray.SetActive(false);
			}
			else
			{
				this._simpleOverray.SetActive(false);
				this._selectedOverray.SetActive(false);
				this._levelMaxOverray.SetActive(false);
			}
			// Rows are reused, so a cell with no face icon unloads the earlier texture and hides
			// it.
			if (string.IsNullOrEmpty(this._virtual.FaceIconId))
			{
				this._faceIconLoader.Unload();
				this._faceIconTexture.enabled = false;
			}
			else
			{
				this._faceIconTexture.enabled = true;
				this._faceIconLoader.LoadAsset(this._virtual.FaceIconId, null);
			}
			// The bonus marker is hidden on disabled cells even when the ability has a weapon
			// bonus.
			this._weaponBonus.SetActive(this._virtual.HasWeaponBonus && !this._virtual.Disabled);
			this.UpdateAbilityIcon();
		}

		/// <summary>
		/// Creates the large thumbnail only once per row and disables its button so clicks reach
		/// the row; later calls only update the ability.
		/// </summary>
		private void UpdateAbilityIcon()
		{
			if (this._abilityIconController == null)
			{
				this._abilityIconController = DalnomexThumbnailController.Create(this._icon, DalnomexThumbnailController.ThumbSize.SIZE_L);
				this._abilityIconController.button.Disable();
			}
			this._abilityIconController.UpdateAbility(this._virtual.abilityInfo);
		}

		[SerializeField]
		private GameObject _icon;

		[SerializeField]
		private UITexture _faceIconTexture;

		[SerializeField]
		private GameObject _selectedOverray;

		[SerializeField]
		private GameObject _levelMaxOverray;

		[SerializeField]
		private GameObject _simpleOverray;

		[SerializeField]
		private UIWidget _baseWidget;

		[SerializeField]
		private GameObject _weaponBonus;

		private AbilityListVirtualCell _virtual;

		private Action<AbilityListVirtualCell> _callback;

		private DalnomexThumbnailController _abilityIconController;

		private TextureAssetLoader _faceIconLoader;
	}
}
