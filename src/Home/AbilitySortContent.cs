/*
 * Content of the ability sort window, joining a sort-type selector and the filter checkboxes.
 * SetSortParameter keeps the given parameter and shows its sort type and filters. GetParam writes
 * the selector and checkbox state back into that same object and returns it. Clear and All replace
 * it with a default parameter that keeps only the sort order, then reset the selector and uncheck
 * or check every box.
 */
using UnityEngine;

namespace Home
{
	public class AbilitySortContent : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private AbilitySortSelectObject _selectGroup;

		[SerializeField]
		private AbilitySortCheckObject _checkGroup;

		[SerializeField]
		private DalnomexButtonBase _clearButton;

		[SerializeField]
		private DalnomexButtonBase _allCheckButton;

		private AbilitySortParameter _sortParam;

		private void Start()
		{
			_clearButton.onClick = OnClearButton;
			_allCheckButton.onClick = OnAllCheckButton;
		}

		public static AbilitySortContent Create(GameObject parent)
		{
			var prefab = Resources.Load<AbilitySortContent>("Prefabs/Window/AbilitySortContent");
			var instance = Instantiate<AbilitySortContent>(prefab);
			instance.MoveParentWithLocalTransform(parent);
			instance.SetLayer(parent.layer);

			return instance;
		}

		public AbilitySortContent SetSortParameter(AbilitySortParameter param)
		{
			this._sortParam = param;
			SetView(param);
			return this;
		}

		private void OnClearButton()
		{
			// SetSortParameter must have run first, because _sortParam is read here.
			var order = _sortParam.sortOrder;
			// From here on, GetParam updates this new object and no longer the caller's original
			// parameter.
			_sortParam = new AbilitySortParameter();
			_sortParam.sortOrder = order;
			_selectGroup.SetSortType(_sortParam.sortType);
			_checkGroup.AllClear();
		}

		private void OnAllCheckButton()
		{
			var order = _sortParam.sortOrder;
			_sortParam = new AbilitySortParameter();
			_sortParam.sortOrder = order;
			_selectGroup.SetSortType(_sortParam.sortType);
			_checkGroup.AllCheck();
		}

		private void SetView(AbilitySortParameter param)
		{
			_selectGroup.SetSortType(param.sortType);

			var checkedParameter = param.GetCurrentParameterFilter();
			var checkedRarity = param.GetCurrentRarityFilter();
			_checkGroup.SetCheckElement(checkedParameter, checkedRarity);
		}

		public AbilitySortParameter GetParam()
		{
			// Until Clear or All is pressed, this changes the object that was passed to
			// SetSortParameter as well as returning it.
			_sortParam.sortType = _selectGroup.SortType;

			var parameters = _checkGroup.GetParameterFilter();
			var rarities = _checkGroup.GetRarityFilter();
			_sortParam.SetParameterFilter(parameters);
			_sortParam.SetRarityFilter(rarities);

			return _sortParam;
		}
	}
}
