/*
 * Shows the point balance for an exchange. LUNA fills and shows the Luna object and hides the coin
 * object, while SELL_POINT does the reverse. Any other type leaves both objects as they were.
 */
namespace Home
{
	using UnityEngine;
	using TalsaRa;

    public class ExchangePointView : ExchangeItemView
	{
		[SerializeField]
		private ExchangePointObject _LunaPoint;

        [SerializeField]
		private ExchangePointObject _CoinPoint;
	
		public void SetPoint(int num, GameEnum.ExchangeType exchangeType)
		{
			switch(exchangeType)
			{
				case GameEnum.ExchangeType.LUNA:
                    _CoinPoint.SetActive(false);
                    _LunaPoint.SetValue(num);
					_LunaPoint.SetActive(true);
                    
                    break;
				case GameEnum.ExchangeType.SELL_POINT:
					_LunaPoint.SetActive(false);
                    _CoinPoint.SetValue(num);
					_CoinPoint.SetActive(true);
                    break;
			}
		}
	}
}
