/*
 * Refreshes the gift box bars from one page of list data: which notice or paging bar is shown, the
 * bulk-receive button state, the sort label and the total count. UpdateTopBar is the main entry
 * and calls the private helpers. The order-arrow and sort-label methods are public and can be
 * called alone when only the sort changes.
 */
namespace Home.GiftBox
{
    using System;
    using TalsaRa;
    using UnityEngine;

    public class GiftUIController : MonoBehaviourExtend
    {
        /// <summary>
        /// Alpha for a dimmed button image. ENABLE_ALPHA restores full opacity.
        /// </summary>
        private const float DISABLE_ALPHA = 0.3f;
        private const float ENABLE_ALPHA = 1.0f;

        #region Serialize Fields
        [SerializeField]
        DalnomexButtonBase _giftSortBtn;

        [SerializeField]
        UISprite _giftSortBtnImg;

        [SerializeField]
        UILabel _totalGiftItemVal;

        [SerializeField]
        UILabel _noticeTxt;

        [SerializeField]
        GameObject _giftBottomBar;

        [SerializeField]
        GameObject _giftBottomUI;

        [SerializeField]
        UISprite _pageReceiveBtnImg;

        [SerializeField]
        DalnomexButtonBase _pageReceiveBtn;

        [SerializeField]
        UILabel _pageLabel;
        #endregion

        [SerializeField]
        UIWidget _giftSortSymboWidget;
        [SerializeField]
        UILabel _giftSortOrderLabel;
        [SerializeField]
        UILabel _giftSortBtnLbl;

        private void Awake()
        {
            // Set once on wake-up, and UpdateTopBar never changes it.
            _pageLabel.text = Localize.Get("giftbox.gift_bottom_bar.page");
        }

        public void UpdateTopBar(Network.GiftSortListInfo giftBoxListInfo, 
            GameEnum.GiftSortType sortType,
            Action OnClickGiftSortOrder = null)
        {
            // プレゼントボックスの情報が存在する場合
            if (giftBoxListInfo.GiftListInfoPage.total > 0)
            {
                // 取得可能のテキスト
                _noticeTxt.text = Localize.Get("giftbox.gift_bottom_ui.notice");

                // More than 100 gifts switches to the paging bar and hides the notice and the
                // bottom UI, while 100 or fewer shows the notice and bottom UI instead. Example: a
                // total of 150 shows the bar, and a total of exactly 100 shows the notice.
                if (giftBoxListInfo.GiftListInfoPage.total > 100)
                {
                    _noticeTxt.gameObject.SetActive(false);
                    _giftBottomBar.gameObject.SetActive(true);
                    _giftBottomUI.gameObject.SetActive(false);
                }
                else
                {
                    _noticeTxt.gameObject.SetActive(true);
                    _giftBottomBar.SetActive(false);
                    _giftBottomUI.SetActive(true);
                }

                // ソートオプションが引数で存在する場合
                if (OnClickGiftSortOrder != null)
                {
                    // ソートボタンの処理を指定する
                    _giftSortBtn.onClick = OnClickGiftSortOrder;
                }
            }
            else
            {
                // 他のアイテムがありません。
                _noticeTxt.gameObject.SetActive(true);
                // With no gifts the notice is shown, but its text is not set here, so it keeps
                // whatever text it already holds. The sort button's click handler is likewise
                // replaced only when the list has gifts.
                _giftBottomBar.gameObject.SetActive(false);
                _giftBottomUI.gameObject.SetActive(true);
            }

            // These run for every list, empty or not. The receive button is enabled unless the
            // info reports every gift as not receivable.
            _ActivePageReceiveButton(!giftBoxListInfo.IsAllNotReceivable);
            // The sort label uses the new key only for NEW, and any other type shows the
            // expiration text.
            _ChangeGiftSortTypeButtonUI(sortType);
            _ChangeTotalGiftCountUI(giftBoxListInfo.GiftListInfoPage.total);
        }

        /// <summary>
        /// ページ受け取り一括のボタンをアクティブ処理.
        /// </summary>
        /// <param name="hasItem">If set to <c>true</c> has item.</param>
        void _ActivePageReceiveButton(bool hasItem)
        {
            if (hasItem)
            {
                // The image alpha and the button's enabled state change together, so the look
                // matches whether the button reacts.
                _pageReceiveBtnImg.alpha = ENABLE_ALPHA;
                _pageReceiveBtn.Enabled();
            }
            else
            {
                _pageReceiveBtnImg.alpha = DISABLE_ALPHA;
                _pageReceiveBtn.Disable();
            }
        }

        /// <summary>
        /// ソートボタンのアクティブ処理.
        /// </summary>
        /// <param name="hasItem">If set to <c>true</c> has item.</param>
        void _ActiveSortButton(bool hasItem)
        {
            if (hasItem)
            {
                // Same pairing of alpha and enabled state as the receive button, here for the sort
                // button.
                _giftSortBtnImg.alpha = ENABLE_ALPHA;
                _giftSortBtn.Enabled();
            }
            else
            {
                _giftSortBtnImg.alpha = DISABLE_ALPHA;
                _giftSortBtn.Disable();
            }
        }

        /// <summary>
        /// 所持のアイテム数UI処理
        /// </summary>
        /// <param name="totalCount">Total count.</param>
        void _ChangeTotalGiftCountUI(int totalCount)
        {
            _totalGiftItemVal.text = totalCount.ToString();
        }

        /// <summary>
        /// ソートボタンのUI切り替え処理.
        /// </summary>
        /// <param name="sortType">Sort type.</param>
        public void _ChangeGiftSortTypeButtonUI(GameEnum.GiftSortType sortType)
        {
            //ソートの種別を取得.
            _giftSortBtnLbl.text = Localize.Get("giftbox.sort_order_window.sort_option."
                + (sortType == GameEnum.GiftSortType.NEW ? "new" : "exp"));
        }

        /// <summary>
        /// ソートの昇順降順のラベル切り替え処理.
        /// </summary>
        public void ChangeGiftOderButtonUI(GameEnum.Order giftOrder)
        {
            if (giftOrder == GameEnum.Order.DESC)
            {
                // DESC turns the arrow 90 degrees about z and ASC turns it -90. Any other order
                // value leaves the rotation as it was.
                _giftSortSymboWidget.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            }
            else if (giftOrder == GameEnum.Order.ASC)
            {
                _giftSortSymboWidget.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
            }

            // The key suffix is chosen by ASC alone, so every value other than ASC, not just DESC,
            // uses the descending text.
            _giftSortOrderLabel.text = Localize.Get("home.card_sort."
                + (giftOrder == GameEnum.Order.ASC ? "ask" : "desk"));
        }
    }
}
