/*
 * Shows the detail view of one gacha result card. The UI module and image module are created on
 * the first SetupCardDetail and reused afterwards. Each setup resets the view to thumbnail mode,
 * starts the UI module's sequence without waiting for it, and waits until the image module reports
 * it is ready. The image module's view button switches between zoom and thumbnail mode and reports
 * the new mode through OnChangeCardView.
 */
using System;
using System.Collections;
using TalsaRa;
using DG.Tweening;
using Home.Card;
using Home.CardDetail;
using Network;

namespace Home.Gacha
{
	public class RewardViewContainer : MonoBehaviourExtend
	{
		public enum CardViewType
		{
			THUMB_MODE = 0,
			ZOOM_MODE,
		}

		private const int SKILL_COUNT_MAX = 4;

		private CardViewType _viewType;
		private CardDetailUIModule _cardUIModule;
		private CardDetailImageModule _cardImageModule;

		public Action<CardViewType> OnChangeCardView { get; set; }
        public bool FlickEnable { 
            // Setting this before the first SetupCardDetail has no effect.
            set {
                if (this._cardUIModule != null) this._cardUIModule.flickEnable = value;
            }
        }
        public bool IsBusy {
            get {
				// Reads false until both modules exist.
				if (this._cardUIModule == null || this._cardImageModule == null) return false;

                return this._cardUIModule.busy || this._cardImageModule.busy;
            }
        }

        public IEnumerator SetupCardDetail(string cardId, bool isNew)
        {
            this._viewType = CardViewType.THUMB_MODE;
            CardInfo cardInfo = DalnomexDataManager.GetMaster().GetCardInfo(cardId);
            var targetCard = new ToCardDetailParameter(CardDetailModuleParameter.CreateGachaResultCardParam(cardInfo, isNew));

			if (this._cardUIModule == null) {
				this._cardUIModule = CardDetailUIModule.Create(this.gameObject);
            }
			this._cardUIModule.Setup(targetCard.moduleParameter).Play<Sequence>();

            bool moduleSetupComplete = false;
			if (this._cardImageModule == null) {
				this._cardImageModule = CardDetailImageModule.Create(this.gameObject, 550);
				this._cardImageModule.OnTapStoryButtonAction = null;
				// The handler is added only when the module is created, so repeated setups do not
				// attach it again.
				this._cardImageModule.OnTapViewButtonAction += this._OnClickViewBtn;
            }
			StartCoroutine(this._cardImageModule.Setup(targetCard.moduleParameter, () => {
				moduleSetupComplete = true;
			}));
			// The coroutine ends only when the image module's completion callback sets the flag.
			yield return new UnityEngine.WaitUntil(() => moduleSetupComplete);
        }


        private void _OnClickViewBtn(bool zoomIn)
        {
			this._cardUIModule.OnImageZoomTransition(zoomIn);
			this._viewType = (zoomIn) ? CardViewType.ZOOM_MODE : CardViewType.THUMB_MODE;

			if (this.OnChangeCardView != null)
				this.OnChangeCardView (this._viewType);
		}
	}
}
