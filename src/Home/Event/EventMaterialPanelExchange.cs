/*
 * Material panel for an event with an exchange shop: SetData fills the material panel, toggles the
 * exchange badge and a finished-term balloon from the event info, and for key events moves the
 * panel, button and arrow to fixed anchor offsets. Clicks on the exchange button are forwarded to
 * GoExchangeHandler, which the owner assigns.
 */
using UnityEngine;
using TalsaRa.InvokeExtension;
using Network;

namespace Home.Event
{
    public class EventMaterialPanelExchange : TalsaRa.MonoBehaviourExtend
    {
        [SerializeField]
        private EventMaterialController _eventMaterialPanel;
        [SerializeField]
        private DalnomexButtonBase _goExchangeButton;
        [SerializeField]
        private UIWidget _goExchangeArrow;
        [SerializeField]
        private GameObject _exchangeBadge;
		[SerializeField]
		private EventFinishedBalloon _finishedBalloon;

		/// <summary>
		/// Assigned by the owner to react to the exchange button.
		/// </summary>
		public System.Action GoExchangeHandler;

        private void Start()
        {
            this._goExchangeButton.onClick = GoExchangeOnClick;
        }

        public void SetData(EventDataInfo eventInfo, bool isKey = false)
        {
            this._eventMaterialPanel.UpdateItem(eventInfo.materials, isKey);
            this._exchangeBadge.SetActive(eventInfo.isExchangeable);
			this._finishedBalloon.SetData (eventInfo.term);
			// The balloon is filled on every call but only shown once the term has finished.
			this._finishedBalloon.gameObject.SetActive (eventInfo.term.IsFinished);

            // Offsets are applied only when isKey is true; nothing here restores the default
            // layout.
            if (isKey)
            {
                var ownerWidget = this._eventMaterialPanel.GetComponent<UIWidget>();
                ownerWidget.leftAnchor.absolute = 105;
                ownerWidget.rightAnchor.absolute = 181;
                ownerWidget.bottomAnchor.absolute = 55;
                ownerWidget.topAnchor.absolute = 65;

                var exchangeWidget = this._goExchangeButton.GetComponent<UIWidget>();
                exchangeWidget.leftAnchor.absolute = -175;
                this._goExchangeArrow.leftAnchor.absolute = -73;
                this._goExchangeArrow.rightAnchor.absolute = 27;
                this._goExchangeArrow.bottomAnchor.absolute = -52;
                this._goExchangeArrow.topAnchor.absolute = 48;
            }
        }

        private void GoExchangeOnClick()
        {
            GoExchangeHandler.InvokeSafe();
        }
    }
}
