/*
 * Shows the selected card's detail UI over the recommended character and switches between it and
 * an observer mode for the same model, reporting each switch through OnToggleObservMode;
 * GachaDisplay reads IsCardView to decide what the back button does.
 */
using System;

using TalsaRa;
using UnityEngine;
using DG.Tweening;

using CardDetail = Home.CardDetail;

namespace Home.Gacha
{
	public class RecommendDetailView : MonoBehaviourExtend
	{
		private enum CardViewMode
		{
			CARD_DETAIL_VIEW,
			OBSERVER_VIEW,
		}
		/// <summary>
		/// Set to CARD_DETAIL_VIEW by DispRecommendView; only ShowObserverMode and HideObserverMode
		/// change it afterwards.
		/// </summary>
		private CardViewMode _cardViewMode;

		[SerializeField]
		private ObserverMode _observer;
		[SerializeField]
		private UIWidget _observerOnBtn;

		private CardDetail.CardDetailUIModule _cardUIModule = null;

		public Action<bool> OnToggleObservMode;

		public bool IsCardView { get { return _cardViewMode == CardViewMode.CARD_DETAIL_VIEW; } }

		#region Unity Event
		private void Start()
		{
			_observer.CreateObserverOnButton(_observerOnBtn, ShowObserverMode);
		}
		#endregion

		#region Public Method
		/// <summary>
		/// Builds the detail UI module on the first call and reuses it afterwards, sets it up from
		/// an album card parameter for the selected card, then points the observer at the given
		/// model slot and resets to the normal UI.
		/// </summary>
		public void DispRecommendView(GachaDataHelper gachaHelper, int modelIdx)
		{
			var cardParameter = new Card.ToCardDetailParameter(CardDetail.CardDetailModuleParameter.CreateAlbumCardParam(gachaHelper.SelectedCardInfo));

			if(_cardUIModule == null)
			{
				_cardUIModule = CardDetail.CardDetailUIModule.Create(gameObject);
			}
			_cardUIModule.Setup(cardParameter.moduleParameter).Play();

			var observerInfo = new ObserverMode.ObserverModelInfo(modelIdx, gachaHelper.SelectedCharacterId, GameCameraController.RenderingType.TRANSPARENT);
			_observer.SetObserverModel(observerInfo);

			_observer.ShowNormalModeUI();
			_cardViewMode = CardViewMode.CARD_DETAIL_VIEW;
		}

		public void ShowObserverMode()
		{
			// Does nothing while the detail module reports busy.
			if(_cardUIModule.busy) return;

			_cardUIModule.gameObject.SetActive(false);
			_observer.ShowObserverModeUI();
			_cardViewMode = CardViewMode.OBSERVER_VIEW;

			if(OnToggleObservMode != null) OnToggleObservMode(true);
		}

		public void HideObserverMode()
		{
			_cardUIModule.gameObject.SetActive(true);
			_observer.ShowNormalModeUI();
			_cardViewMode = CardViewMode.CARD_DETAIL_VIEW;

			if(OnToggleObservMode != null) OnToggleObservMode(false);
		}
		#endregion
	}
}
