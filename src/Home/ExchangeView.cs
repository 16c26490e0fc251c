/*
 * Wraps the point view with a point-get button and a warning. SetView passes the cells and the
 * point to the point view. The button shows only for SELL_POINT, and the warning only for LUNA
 * with a limited item. The other methods forward to the point view or set the button's click
 * action.
 */
namespace Home
{
	using System.Collections.Generic;
	using UnityEngine;
    using TalsaRa;

	public class ExchangeView : MonoBehaviourExtend
	{
		[SerializeField]
		private ExchangePointView _currentItemView;

		[SerializeField]
		private DalnomexButtonBase _pointGetButton;

		[SerializeField]
		private GameObject _warning;

		public ListDragArea listDragArea
		{
            get { return _currentItemView.listDragArea; }
		}

		public ExchangeItemView CurrentItemView
		{
			get { return _currentItemView; }
		}

		public void SetView(List<ListVirtualCellBase> inputCells, int point, GameEnum.ExchangeType exchangeType, bool hasLimitItem)
		{
			_currentItemView.SetView(inputCells);
			_currentItemView.SetPoint(point, exchangeType);
			_pointGetButton.gameObject.SetActive(exchangeType == GameEnum.ExchangeType.SELL_POINT);
            _warning.SetActive(exchangeType == GameEnum.ExchangeType.LUNA && hasLimitItem);
		}

		public void SetPointButtonAction(System.Action action)
		{
			_pointGetButton.onClick = action;
		}

		public void ResetView(GameEnum.ExchangeType exchangeType)
		{
			// The point view is reactivated whatever exchangeType is passed.
			_currentItemView.SetActive(true);
		}

		public void SetPoint(int num, GameEnum.ExchangeType exchangeType)
		{
            _currentItemView.SetPoint(num, exchangeType);
		}
	}

}
