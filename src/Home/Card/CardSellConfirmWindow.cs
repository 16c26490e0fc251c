/*
 * Shows the sell confirmation popup for a chosen set of cards. Create builds the window, and
 * OnAwake sets a fixed title and size and adds the card list content. SetSellCards then counts the
 * cards that will be drawn with images and enlarges the window when there are too many of them.
 * The OK button is handed on to the content, which holds the buttons.
 */
namespace Home.Card
{
    using System.Collections.Generic;
    using Network;
    using UnityEngine;

    public class CardSellConfirmWindow : DalnomexCommonWindowBase
    {
        private CardSellConfirmContent _content;

        /// <summary>
        /// カード売却確認ウィンドウ
        /// </summary>
        /// <param name="parent">親GameObject</param>
        /// <param name="cards">売却するカードの情報リスト</param>
        /// <param name="price">売却価格</param>
        /// <param name="isPoint">売却した場合入手できるものがアルターナコインならtrue、ルナならfalse</param>
        public static CardSellConfirmWindow Create(GameObject parent, List<UserCardInfo> cards, int price, bool isPoint)
        {
            // OnAwake has to run before SetSellCards, because SetSellCards uses the _content that
            // OnAwake creates.
            var window = Create<CardSellConfirmWindow>(parent);
            window.SetSellCards(cards, price, isPoint);
            return window;
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            isShowCloseButton = false;
            SetWindowSize<CardSellConfirmWindow>(WindowSize.SIZE_L, 625).SetTitle<CardSellConfirmWindow>(Localize.Get("home.card_disp.popup.title_confirm"));
            _content = CardSellConfirmContent.Create(gameObject);
        }

        public CardSellConfirmWindow SetSellCards(List<UserCardInfo> cards, int price, bool isPoint)
        {
            // Counts the cards with rarity 3 or higher, which the existing comment marks as cards
            // shown with an image. For example, 7 cards of which 6 have rarity 3 or more give
            // figureCardNum = 6.
            int figureCardNum = 0;
            foreach (var card in cards)
            {
                if (card.masterCard.rarity >= 3)    // 画像付きカードなら
                {
                    ++figureCardNum;
                }
            }

            // With 6 or more image cards, the height rises from 625 to 715 and the content moves
            // up to y = 300. With 5 or fewer, the OnAwake layout stays.
            if (figureCardNum > 5)
            {    // 5セルまで入るように大きく
                SetWindowSize<CardSellConfirmWindow>(WindowSize.SIZE_L, 715);
                _content.transform.localPosition = new Vector3(0, 300, 0);
            }
            _content.SetCards(cards, price, isPoint);
            return this;
        }

        public void SetOKButton(DalnomexButtonBase b)
        {
            _content.SetOKButton(b);
        }
    }
}
