/*
 * Shows the large, fixed-height sort popup. SetContent creates the sort content from the current
 * parameters, and GetParam reads the edited parameters back from it.
 */
namespace Home.Card
{
    using UnityEngine;

    public class CardSortWindow : DalnomexCommonWindowBase
    {
        private CardSortContent _content;

        public static CardSortWindow Create(GameObject parent)
        {
            return Create<CardSortWindow>(parent);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            isShowCloseButton = false;
            // An empty message is set, so the popup body is filled only by the content that
            // SetContent adds.
            SetWindowSize<CardSortWindow>(WindowSize.SIZE_L, 840).SetTitle<CardSortWindow>(Localize.Get("home.card_sort.popup_title")).SetMessage<CardSortWindow>(string.Empty);
        }

        public void SetContent(CardSortParameter sortParam, bool isAlbumPattern = false)
        {
            _content = CardSortContent.Create(gameObject, sortParam, isAlbumPattern);
        }

        /// <summary>
        /// SetContent must be called first. Until then _content is null, and this call throws
        /// NullReferenceException.
        /// </summary>
        public CardSortParameter GetParam()
        {
            return _content.GetParam();
        }
    }
}
