/*
 * Opens the event variant of the item exchange screen. On enable it waits for the shared setup,
 * fills the material view, and gives the event item view its background, end-date text and limit
 * warning. It then picks the back button action from the state the screen was entered from. On
 * disable it frees the event background texture, and after a successful exchange it refreshes the
 * material view.
 */
namespace Home
{
    using Home.Event;
    using System;
	using System.Collections;
	using System.Collections.Generic;
	using TalsaRa;
	using DG.Tweening;
	using Network;
	using UnityEngine;
	
	public class ExchangeEventItemDisplay : ExchangeItemDisplayBase
	{
		[SerializeField]
		private ExchangeMaterialView _materialview;

		private ExchangeEventItemView _eventItemView;

		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.EXCHANGE_ITEM);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine()
		{	
			// Waits for the shared setup coroutine to finish before anything below reads _param or
			// _exchangeItemView.
			yield return StartCoroutine(OnHomeEnableStartSetUp());

			_exchangeType = _param.exchangeType;

			_materialview.Set(_param.ExchangeListInfo);

            _eventItemView = _exchangeItemView as ExchangeEventItemView;

			string _eventTerm;
			// An end time of zero or less leaves the term empty, and SetTopBG then shows the
			// no-limit text instead of a date.
			if (_param.ExchangeInfo.detail.term.end > 0)
			{
                DateTime _endDate = TimeUtility.ConvertUnixToJST(_param.ExchangeInfo.detail.term.end);
                _eventTerm = _endDate.ToString(Localize.Get("exchange.time.format"));
            }
			else
			{
				_eventTerm = string.Empty;
			}

			// The cast gives null when the item view is not an ExchangeEventItemView, and then the
			// banner and warning are skipped.
			if(_eventItemView != null)
			{
				_eventItemView.SetTopBG(_param.ExchangeInfo.background, _eventTerm);
				_eventItemView.SetWarning(_param.hasLimitItem);
			}
			
			// Branch order matters. EVENT_TOP needs a ReturnParam, ITEM_CATALOG ignores it, and
			// any other state returns to prevState only with a ReturnParam. With none of these, no
			// override is set here.
			if(manager.currentState == HomeSceneManager.DisplayState.EVENT_TOP && _param.ReturnParam != null)
			{
                manager.ui.backButton.ClickOverrideAction = () =>
				{
					EventHelper.TrySwitchEventTop(manager, _param.ExchangeInfo.exchangeId, _param.ReturnParam, false);
				};
			}
			else if(manager.currentState == HomeSceneManager.DisplayState.ITEM_CATALOG)
			{
                manager.ui.backButton.ClickOverrideAction = () =>
				{
					manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ITEM_CATALOG, null, null, false);
				};
			}
			else if(_param.ReturnParam != null)
			{
                manager.ui.backButton.ClickOverrideAction = () =>
                {
					manager.SwitchDisplayBlack(manager.prevState, _param.ReturnParam, null, false);
				};
			}
		}

		protected override void OnHomeDisableComplete()
		{
			// _eventItemView is null when the cast during enable failed; there is then no image
			// to destroy.
			if(_eventItemView != null)
			{
				_eventItemView.DestroyImage();
			}
		}

		protected override void OnExchangeSuccessAction(List<ExchangeListInfo> list)
		{
			base.OnExchangeSuccessAction(list);
			// The base handler runs first, then the material view is redrawn from
			// _param.ExchangeListInfo.
			_materialview.Set(_param.ExchangeListInfo);
		}
	}
}
