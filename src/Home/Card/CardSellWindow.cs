/*
 * Shows a medium-size sell confirmation popup that contains only a text message. OnAwake sets up
 * the frame and creates the CardSellContent, and Create passes the card count, price and currency
 * flag to that content.
 */
namespace Home.Card
{
    using UnityEngine;

    public class CardSellWindow : DalnomexCommonWindowBase
    {

        private CardSellContent _content;

        public static CardSellWindow Create(GameObject parent, int cardNum, int price, bool isPoint)
        {
            var window = Create<CardSellWindow>(parent);
            window.SetContent(cardNum, price, isPoint);
            return window;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            isShowCloseButton = false;
            SetWindowSize<CardSellWindow>(WindowSize.SIZE_M).SetTitle<CardSellWindow>(Localize.Get("home.card_disp.popup.title_confirm"));

            _content = CardSellContent.Create(gameObject);
        }

        /// <summary>
        /// Relies on _content having been created in OnAwake. Returns this so that calls can be
        /// chained.
        /// </summary>
        public CardSellWindow SetContent(int cardNum, int price, bool isPoint)
        {
            _content.SetContent(cardNum, price, isPoint);

            return this;
        }
    }
}
