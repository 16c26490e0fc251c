/*
 * A radio group that chooses one of five sort types. Each button sets SortType to its own type and
 * redraws all five elements, so only the matching one shows active; SetSortType does the same from
 * code. AbilitySortContent reads SortType when it builds its parameter.
 */
using UnityEngine;

namespace Home
{
	public class AbilitySortSelectObject : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private AbilitySortElementObject _parameter;

		[SerializeField]
		private AbilitySortElementObject _level;

		[SerializeField]
		private AbilitySortElementObject _rare;

		[SerializeField]
		private AbilitySortElementObject _get;

		[SerializeField]
		private AbilitySortElementObject _weapon;

		/// <summary>
		/// This holds the last choice, whether from a tap or from SetSortType.
		/// </summary>
		public AbilitySortParameter.SortType SortType { get; private set; }

		private void Start()
		{
			_parameter.button.onClick = OnParameterButton;
			_level.button.onClick = OnLevelButton;
			_rare.button.onClick = OnRareButton;
			_get.button.onClick = OnGetButton;
			_weapon.button.onClick = OnWeaponButton;
		}
			

		public void SetSortType(AbilitySortParameter.SortType type)
		{
			SortType = type;
			SetButtonView(SortType);
		}
			
		private void SetButtonView(AbilitySortParameter.SortType type)
		{
			// A type that matches none of the five leaves every element inactive.
			_parameter.SetViewMode(type == AbilitySortParameter.SortType.PARAMETER);
			_level.SetViewMode(type == AbilitySortParameter.SortType.LV);
			_rare.SetViewMode(type == AbilitySortParameter.SortType.RARE);
			_get.SetViewMode(type == AbilitySortParameter.SortType.GET);
			_weapon.SetViewMode(type == AbilitySortParameter.SortType.WEAPON);
		}
			
		private void OnParameterButton()
		{
			SortType = AbilitySortParameter.SortType.PARAMETER;
			SetButtonView(SortType);
		}

		private void OnLevelButton()
		{
			SortType = AbilitySortParameter.SortType.LV;
			SetButtonView(SortType);
		}

		private void OnRareButton()
		{
			SortType = AbilitySortParameter.SortType.RARE;
			SetButtonView(SortType);
		}

		private void OnGetButton()
		{
			SortType = AbilitySortParameter.SortType.GET;
			SetButtonView(SortType);
		}

		private void OnWeaponButton()
		{
			SortType = AbilitySortParameter.SortType.WEAPON;
			SetButtonView(SortType);
		}
	}
}
