/*
 * Medium success window without a close button, whose content is created in OnAwake. SetupWindow
 * fills that content, shows the notice only when isCardLimit is true, and returns the window for
 * chaining.
 */
using UnityEngine;

namespace Home
{
	public class ExchangeSuccessWindow : DalnomexCommonWindowBase 
	{
		private ExchangeSuccessContent _content;

		public static ExchangeSuccessWindow Create(GameObject parent)
		{
			return Create<ExchangeSuccessWindow>(parent);
		}

		protected override void OnAwake ()
		{
			base.OnAwake();

			isShowCloseButton = false;

			SetWindowSize<ExchangeSuccessWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M)
			.SetTitle<ExchangeSuccessWindow>(Localize.Get("exchange.window.success"));

			_content = ExchangeSuccessContent.Create(gameObject);
		}

		public ExchangeSuccessWindow SetupWindow(ExchangeItemObjectDto dto, bool isCardLimit)
		{
			_content.SetInfo(dto);

			_content.SetNotiActive(isCardLimit);
			return this;
		}
	}
}
