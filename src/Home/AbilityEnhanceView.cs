/*
 * List view variant that adds a luna counter, set through SetLuna.
 */
using UnityEngine;

namespace Home
{
	public class AbilityEnhanceView : AbilityListViewBase
	{
		[SerializeField]
		private ExchangePointObject _luna;
		
		public void SetLuna(int num)
		{
			this._luna.SetValue(num);
		}
	}
}
