/*
 * Ability enhance screen: it registers under ABILITY_ENHANCE and starts hidden. On enable it sets
 * how list cells are marked, builds the cells, wires the sort, order and click handlers, shows the
 * luna count and redirects the back button to ABILITY_TOP. If enabling completes without a
 * parameter, the view is hidden and an error dialog runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;


namespace Home {
	public class AbilityEnhanceDisplay : AbilityListDisplayBase
	{
		[SerializeField]
		private AbilityEnhanceView _abilityEnhanceView;
		
		protected override AbilityListViewBase ListView
		{
			get { return this._abilityEnhanceView; }
		}
		protected override HomeSceneManager.DisplayState DisplayState
		{
			get { return HomeSceneManager.DisplayState.ABILITY_ENHANCE; }
		}
	
		public override void OnStart()
		{
			this.RegisterScene(HomeSceneManager.DisplayState.ABILITY_ENHANCE);
			SetActive(false);
		}

	protected override System.Collections.IEnumerator OnHomeEnableStartCoroutine()
	{
		// Level-max cells are disabled with an LV_MAX overlay; a cell gets the weapon bonus flag
		// when the selected character's weapon type matches the ability's.
		this._changeCellParameterAction = ( cell ) => {
			if(cell.IsLevelMax)
			{
				cell.Disabled = true;
				cell.DisabledOverrayType = AbilityListVirtualCell.OverrayType.LV_MAX;
			}
			var c = DalnomexDataManager.GetMaster().GetCharacterInfo(_param.UserCharacterInfo.characterId);
				if (c.weaponType == cell.abilityInfo.weponType)
				{
					cell.HasWeaponBonus = true;
				}
		};
		InitSortParam();
		this.SetVirtualCell();//先にセルを作っておく
		this._abilityEnhanceView.SetOrderButton(OrderButtonAction);
		this._abilityEnhanceView.SetSortButton(SortButtonAction);
		// Click handling is attached only when there are cells.
		if(_inputCells!=null && _inputCells.Count > 0)
		{
			this._abilityEnhanceView.SetCellClickAction(this.CellClickAction);
			yield return 0;
		}
		this._abilityEnhanceView.InitView(_inputCells,_sortParam);
		// Luna is drawn now and again after each connection ends.
		this.OnConnectionEndAction = this.SetLuna;
		this.SetLuna();
		
		this.manager.ui.backButton.ClickOverrideAction = () => {
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP, 
					Parameter.parameter, null, false);
		};
		
		yield return 0;
	}
	protected override void OnHomeEnableComplete()
	{
		if(_param == null)
		{
			this._abilityEnhanceView.SetActive(false);
			base.StartCoroutine(ErrorCorutine(Localize.Get("ability.error.title"),
				Localize.Get("ability.error.parameter")));
		}
	}
	
	private void CellClickAction(AbilityListVirtualCell cell)
	{
		// Level-max abilities open no enhance window.
		if(cell.IsLevelMax)
			return;
		this.CreateEnhanceWindow(cell.abilityInfo);
	}

	private void SetLuna()
	{
		this._abilityEnhanceView.SetLuna(DalnomexDataManager.GetUser().luna);	
	}
}
}
