/*
 * Medium confirmation window without a close button, whose body is an ExchangeConfirmContent
 * created in OnAwake. SetItemInfo forwards the exchange data to that content and returns the
 * window so calls can be chained.
 */
using UnityEngine;

namespace Home
{	
	public class ExchangeConfirmWindow : DalnomexCommonWindowBase 
	{
		private ExchangeConfirmContent _content;

		public static ExchangeConfirmWindow Create(GameObject parent)
		{
			return Create<ExchangeConfirmWindow>(parent);
		}

		protected override void OnAwake ()
		{
			base.OnAwake();

			isShowCloseButton = false;

			SetWindowSize<ExchangeConfirmWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
			.SetTitle<ExchangeConfirmWindow>(Localize.Get("exchange.window.confirm"));

			_content = ExchangeConfirmContent.Create(gameObject);
		}

		public ExchangeConfirmWindow SetItemInfo(Network.ExchangeListInfo info, ExchangeItemObjectDto dto, GameEnum.ExchangeType exchangeType)
		{
			_content.SetInfo(info, dto, exchangeType);
			return this;	
		}
	}
}
