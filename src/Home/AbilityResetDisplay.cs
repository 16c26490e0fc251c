/*
 * Ability reset screen built on the shared ability list. When it is enabled it disables level 1
 * abilities, loads the saved sort, builds the cells, hooks up the order, sort and cell click
 * buttons, and shows how many reset items the user holds. Clicking an enabled cell starts the
 * reset window chain, and SetItem runs again when a reset finishes. If no parameter was given, it
 * hides the view, shows an error and returns to the ability top screen.
 */
using System;
using System.Collections;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home
{
	public class AbilityResetDisplay : AbilityListDisplayBase
	{
		protected override AbilityListViewBase ListView
		{
			get
			{
				return this._abilityResetView;
			}
		}

		protected override HomeSceneManager.DisplayState DisplayState
		{
			get
			{
				return HomeSceneManager.DisplayState.ABILITY_RESET;
			}
		}

		public override void OnStart()
		{
			base.RegisterScene(HomeSceneManager.DisplayState.ABILITY_RESET);
			base.SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			// Level 1 abilities stay in the list but are disabled with the simple overlay;
			// CellClickAction ignores them as well.
			this._changeCellParameterAction = delegate(AbilityListVirtualCell cell)
			{
				if (cell.abilityInfo.level == 1)
				{
					cell.Disabled = true;
					cell.DisabledOverrayType = AbilityListVirtualCell.OverrayType.SIMPLE;
				}
			};
			// The sort settings are loaded before the cells are built so the first list uses the
			// saved sort.
			this.InitSortParam();
			this.SetVirtualCell();
			this._abilityResetView.SetOrderButton(new Action(this.OrderButtonAction));
			this._abilityResetView.SetSortButton(new Action(this.SortButtonAction));
			// The cell click handler is only set when there are cells to click.
			if (this._inputCells != null && this._inputCells.Count > 0)
			{
				this._abilityResetView.SetCellClickAction(new Action<AbilityListVirtualCell>(this.CellClickAction));
				yield return 0;
			}
			this._abilityResetView.InitView(this._inputCells, this._sortParam);
			this.SetItem();
			// Back returns to the ability top screen and passes on this display's parameter.
			this.manager.ui.backButton.ClickOverrideAction = delegate
			{
				this.manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ABILITY_TOP, this.Parameter.parameter, null, false);
			};
			yield return 0;
			yield break;
		}

		/// <summary>
		/// SetVirtualCell leaves _param null when the parameter is not an
		/// AbilityCharacterParameter, and this check then shows the error.
		/// </summary>
		protected override void OnHomeEnableComplete()
		{
			if (this._param == null)
			{
				this._abilityResetView.SetActive(false);
				base.StartCoroutine(this.ErrorCorutine(Localize.Get("ability.error.title"), Localize.Get("ability.error.parameter")));
			}
		}

		private void CellClickAction(AbilityListVirtualCell cell)
		{
			if (cell.abilityInfo.level == 1)
			{
				return;
			}
			// SetItem is passed as onEnd, so the item count is refreshed after a reset succeeds.
			base.CreateResetWindow(cell.abilityInfo, new Action(this.SetItem));
		}

		private void SetItem()
		{
			UserItemInfo userItem = DalnomexDataManager.GetUser().GetUserItem(GameDefine.ABILITY_RESET_ITEM_ID);
			// A user without the reset item gets a count of 0.
			int num = (userItem == null) ? 0 : userItem.quantity;
			this._abilityResetView.SetItem(num);
		}

		[SerializeField]
		private AbilityResetView _abilityResetView;
	}
}
