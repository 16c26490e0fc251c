/*
 * Drives the paging footer under a gift history list. SetUp stores the list info, turns each arrow
 * on or greys it out from the current offset, limit and total, wires the page selector, and fills
 * the current and total page labels. Every page request, whether from an arrow or from the pager
 * window the selector opens, goes out through the one callback registered with
 * RegisterPageSelectorLisner. UpdateGiftHistoryInfo only replaces the stored info, while SetUp
 * also refreshes the arrows and labels from it. The activable flag is stored and exposed here but
 * nothing in this class acts on it.
 */
using Network;
using System;
using TalsaRa;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Home.GiftBox
{
    public class GiftHistoryBottomBar : MonoBehaviour
    {
        /// <summary>
        /// The arrow check tests only Left, so any other value is handled as Right.
        /// </summary>
        public enum GiftArrowType
        {
            Left = -1,
            Right = +1,
        }

        private const float DISABLE_ALPHA = 0.3f;
        private const float ENABLE_ALPHA = 1.0f;

        [SerializeField] private DalnomexButtonBase _leftPageArrowBtn;
        [SerializeField] private DalnomexButtonBase _rightPageArrowBtn;
        [SerializeField] private DalnomexButtonBase _pageSelectorBtn;
        [SerializeField] private UILabel _currentPageCountLabel;
        [SerializeField] private UILabel _totalPageCountLabel;

        /// <summary>
        /// Written by ActiveBehaviour and read through IsActivableBehaviour, with no effect on the
        /// buttons here.
        /// </summary>
        private bool isActivableBehaviour = false;

        /// <summary>
        /// Receives the 1-based page number being requested and is shared by both arrows and the
        /// pager window.
        /// </summary>
        private Action<int> _onNextPage;

        private GiftHistoryListInfo _giftHistoryListInfo;

        /// <summary>
        /// Called after the pager window is opened, through InvokeSafe.
        /// </summary>
        public Action OnClickPager;

        public bool IsActivableBehaviour
        {
            get { return isActivableBehaviour; }
        }

        /// <summary>
        /// Page numbers are worked out from offset and limit; limit must not be zero.
        /// </summary>
        private GiftPageInfo _pageInfo
        {
            get
            {
                return this._giftHistoryListInfo.PageInfo;
            }
        }

        /// <summary>
        /// The info has to be stored first, because the arrow and label steps read it through
        /// _pageInfo.
        /// </summary>
        public void SetUp(GiftHistoryListInfo giftHistoryListInfo)
        {
            UpdateGiftHistoryInfo(giftHistoryListInfo);
            SetupPagingArrowButton();

            _pageSelectorBtn.onClick = OnClickPageSelectorBtn;
            UpdatePagingCount();
        }

        public void UpdateGiftHistoryInfo(GiftHistoryListInfo giftHistoryListInfo)
        {
            this._giftHistoryListInfo = giftHistoryListInfo;
        }

        public void ActiveBehaviour(bool activable)
        {
            isActivableBehaviour = activable;
        }

        // ページ送り矢印ボタンのセットアップ
        private void SetupPagingArrowButton()
        {
            if (_CanTransitionNextGiftPage(GiftHistoryBottomBar.GiftArrowType.Left))
            {
                // An enabled arrow is white with its collider on and a click handler. A disabled
                // arrow is grey, its collider is off and its handler is cleared, so taps on it do
                // nothing.
                _leftPageArrowBtn.GetComponent<UISprite>().color = UnityEngine.Color.white;
                _leftPageArrowBtn.BaseColor = UnityEngine.Color.white;
                _leftPageArrowBtn.GetComponent<BoxCollider>().enabled = true;
                _leftPageArrowBtn.onClick = TransitionLeftGiftPage;
            }
            else
            {
                _leftPageArrowBtn.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                _leftPageArrowBtn.BaseColor = UnityEngine.Color.gray;
                _leftPageArrowBtn.GetComponent<BoxCollider>().enabled = false;
                _leftPageArrowBtn.onClick = null;
            }

            if (_CanTransitionNextGiftPage(GiftHistoryBottomBar.GiftArrowType.Right))
            {
                _rightPageArrowBtn.GetComponent<UISprite>().color = UnityEngine.Color.white;
                _rightPageArrowBtn.BaseColor = UnityEngine.Color.white;
                _rightPageArrowBtn.GetComponent<BoxCollider>().enabled = true;
                _rightPageArrowBtn.onClick = TransitionRightGiftPage;
            }
            else
            {
                _rightPageArrowBtn.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                _rightPageArrowBtn.BaseColor = UnityEngine.Color.gray;
                _rightPageArrowBtn.GetComponent<BoxCollider>().enabled = false;
                _rightPageArrowBtn.onClick = null;
            }
        }

        // 前ページへ移動
        private void TransitionLeftGiftPage()
        {
            // The displayed page minus one; offset 20, limit 10 gives page 3 and asks for 2. Max
            // keeps it at 0 or above.
            int _pageIndex = Mathf.Max(0, ((_pageInfo.offset / _pageInfo.limit) + 1) - 1);
            Debug.Log("TransitionLeftGiftPage : " + _pageIndex);

            // With no listener registered, the arrow press only logs the page number.
            if (_onNextPage != null) _onNextPage(_pageIndex);
        }

        // 次ページへ移動
        private void TransitionRightGiftPage()
        {
            // The displayed page plus one; offset 20, limit 10 asks for 4.
            int _pageIndex = Mathf.Max(0, ((_pageInfo.offset / _pageInfo.limit) + 1) + 1);
            Debug.Log("TransitionRightGiftPage : " + _pageIndex);

            if (_onNextPage != null) _onNextPage(_pageIndex);
        }

        /// <summary> ページ送りセレクターボタンを押した時の挙動、ページャーウィンドウを出力する </summary>
        private void OnClickPageSelectorBtn()
        {
            Debug.Log("_pageInfo.total : " + _pageInfo.total);
            Debug.Log("_pageInfo.limit : " + _pageInfo.limit);

            // Page count rounds up; total 25, limit 10 gives 3 pages.
            this.ShowGiftPagerWindow(transform.root.gameObject, Mathf.CeilToInt((float)_pageInfo.total / _pageInfo.limit));
            // This runs after the window is open, so the observer is notified once the pager is
            // already showing.
            InvokeExtension.InvocationHelper.InvokeSafe(OnClickPager);
        }

        private void ShowGiftPagerWindow(GameObject parent, int maxPageCount)
        {
            // The page count handed in sets the highest page the window offers.
            PagerWindow _pagerWindow = PagerWindow.OpenWindow(parent, maxPageCount);
            // The pager window reports the chosen page through the same callback as the arrows.
            _pagerWindow.OnSelectedPage = _onNextPage;
            _pagerWindow.Open();
        }

        private void UpdatePagingCount()
        {
            // With no entries the selector is disabled and the current page reads 0.
            if(_pageInfo.total <= 0) {
                _currentPageCountLabel.text = "0";
                _pageSelectorBtn.Disable();
            }
            else {
                _currentPageCountLabel.text = ((_pageInfo.offset / _pageInfo.limit) + 1).ToString();
                _pageSelectorBtn.Enabled();
            }
            // Rounds up, so total 25 with limit 10 shows "3". With total 0 this shows "0", which
            // matches the current-page label.
            _totalPageCountLabel.text = Mathf.CeilToInt((float)_pageInfo.total / _pageInfo.limit).ToString();
        }

        /// <summary>
        /// Replaces any earlier listener. A pager window that is already open keeps the callback it
        /// was given when it opened.
        /// </summary>
        public void RegisterPageSelectorLisner(Action<int> onClickPageSelector)
        {
            _onNextPage = onClickPageSelector;
        }

        /// <summary>
        /// Left example: offset 10 and limit 10 give 0 &gt;= 0, which is true, while offset 0 gives
        /// -10, which is false. Right uses the number of entries actually loaded, so a short last
        /// page ends paging.
        /// </summary>
        private Boolean _CanTransitionNextGiftPage(GiftHistoryBottomBar.GiftArrowType arrowType)
        {
            if (arrowType == GiftArrowType.Left)
            {
                // A previous page exists only when the offset is at least one page in.
                return (_pageInfo.offset - _pageInfo.limit) >= 0;
            }
            else
            {
                // A next page exists while the entries shown so far are fewer than the total;
                // offset 10 with 10 shown and total 25 is true.
                return (_pageInfo.offset + _giftHistoryListInfo.GiftHistoryListCount) < _pageInfo.total;
            }
        }
    }
}
