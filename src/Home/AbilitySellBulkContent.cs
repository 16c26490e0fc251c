/*
 * Turns the bulk-sell content's check group into an AbilitySortParameter: GetParam builds a fresh
 * parameter and copies in the group's parameter and rarity filter lists.
 */
using UnityEngine;

namespace Home
{
	public class AbilitySellBulkContent : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private AbilitySellBulkCheckObject _checkGroup;

		public AbilitySortParameter GetParam()
		{
			var param = new AbilitySortParameter();

			var parameters = _checkGroup.GetParameterFilter();
			var rarities = _checkGroup.GetRarityFilter();
			param.SetParameterFilter(parameters);
			param.SetRarityFilter(rarities);

			return param;
		}
	}
}
