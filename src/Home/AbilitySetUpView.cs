/*
 * Passes the given luna amount to the view's exchange point display.
 */
using TalsaRa;

namespace Home
{
	public class AbilitySetUpView : AbilityListViewBase
	{
		/// <summary>
		/// 所持ルナ
		/// </summary>
		[UnityEngine.SerializeField]
		private ExchangePointObject _luna;

		public void SetLuna(int num) {
			_luna.SetValue(num);
		}
	}
}
