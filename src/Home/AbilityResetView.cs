/*
 * List view with a count display set to the number of held reset items.
 */
namespace Home
{
	public class AbilityResetView : AbilityListViewBase
	{
		public void SetItem(int num)
		{
			this._item.SetValue(num);
		}

		[UnityEngine.SerializeField]
		private ExchangePointObject _item;
	}
}
