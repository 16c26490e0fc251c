/*
 * Shows a paged gift history list inside a common window and fetches each page from the server.
 * Create loads the prefab, parents it, and starts a coroutine that builds the window and the
 * contents, loads the first page, and only then opens the window. Picking a page in the contents
 * stores the page number and runs Refresh again, which turns the page into a request offset and
 * pushes the result into the contents. Close closes the window, sets destruction of this object as
 * the window's close action, and reports not-busy to the parent GiftBoxDisplay hooked up in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.GiftBox
{
    public class GiftHistoryWindow : TalsaRa.MonoBehaviourExtend
    {

        private event Action<bool> onChangedBusy;

        private const string PREFAB_PATH = "Prefabs/Window/GiftBox/GiftHistoryWindow";

        private const int WINDOW_HEIGHT_MARGIN = 150;

        /// <summary>
        /// Page size: used as the request limit and as the step between page offsets.
        /// </summary>
        public static readonly int MAX_VIEW_LIST_COUNT = 100;

        private DalnomexCommonWindowBase _window = null;

        private PagerWindow _giftPagerWindow;

        private GiftHistoryContents _contents;

        /// <summary>
        /// One-based page number; Refresh maps page 1 to offset 0.
        /// </summary>
        private int _currentPageIndex = 1;

        public Action OnClose;

        private Network.GiftHistoryListInfo _giftHistoryListInfo;


        private GiftBoxDisplay _display { get { return this.GetComponentInParent<GiftBoxDisplay>(); } }

        private void Start()
        {
            // Hooks the parent display's SetBusy so that Close can report false to it.
            this.onChangedBusy += _display.SetBusy;
        }

        public static GiftHistoryWindow Create(GameObject parent, Action onClose = null)
        {
            GiftHistoryWindow instance = Instantiate<GiftHistoryWindow>(Resources.Load<GiftHistoryWindow>(PREFAB_PATH));
            instance.AddChildWithLocalTransform(instance.gameObject, parent);

            instance._Initialize(onClose);
            return instance;
        }

        private void _CreateWindow(Action onClose = null)
        {
            _window = DalnomexCommonWindowBase.CreateCommonWindow(this.gameObject);
            _window.baseSprite.depth = -3;
            _window.SetTitle(Localize.Get("giftbox.history_window.title"))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_L)
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => { Close(); onClose.InvokeSafe(); });
        }

        private void _CreateContents()
        {
            _contents = GiftHistoryContents.Create(_window.baseSprite.gameObject);
            _contents.Initialize();
            // Page selections from the contents come back to OnNextPage with the chosen page
            // number.
            _contents.RegisterPageSelectorListener(OnNextPage);
        }

        public void Open()
        {
            if (_window != null)
            {
                _window.Open();
            }
        }

        public void Close()
        {
            if (_window != null)
            {
                _window.Close();
                // Destroying this object is left to the window's close action rather than done
                // here.
                _window.OnCloseAction = () => { _DestoryWindow(); };
            }

            OnClose.InvokeSafe();
            onChangedBusy.InvokeSafe(false);
        }

        private void _Initialize(Action onClose = null)
        {
            StartCoroutine(__Initialize(onClose));
        }

        public IEnumerator __Initialize(Action onClose = null)
        {
            _CreateWindow(onClose);
            _CreateContents();
            // Waiting here keeps the window closed until the first page is in the contents.
            yield return StartCoroutine(Refresh());
            Open();
        }

        private void OnNextPage(int selectedPageIndex)
        {
            _currentPageIndex = selectedPageIndex;
            OnRefresh();
        }

        private void OnRefresh()
        {
            StartCoroutine(Refresh());
        }

        private IEnumerator Refresh()
        {
            // Offset is (page - 1) * page size, for example page 3 gives 3 * 100 - 100 = 200.
            int calcOffset = Mathf.Max(_currentPageIndex * MAX_VIEW_LIST_COUNT - MAX_VIEW_LIST_COUNT);
            // The connection is yielded, so _giftHistoryListInfo holds this page's result (or
            // null) before the contents read it.
            yield return StartCoroutine(_FetchGiftHistoryList(MAX_VIEW_LIST_COUNT, calcOffset));
            _contents.UpdateGiftHistoryListInfo(_giftHistoryListInfo);
            _contents.UpdateContents();
        }

        private void _DestoryWindow()
        {
            GameObject.Destroy(this.gameObject);
        }


        public IEnumerator _FetchGiftHistoryList(int limit,int offset)
        {
            // Cleared first so a failed request leaves null instead of the previous page's data.
            _giftHistoryListInfo = null;

            var connection = new Network.GiftHistoryConnection(limit, offset,
                success: (dto) =>
                {
                    if (dto != null)
                    {
                        this._giftHistoryListInfo = new Network.GiftHistoryListInfo(dto);
                    }
                    else
                    {
                        Debug.LogError("_FetchGiftHistoryList failed!!");
                        this._giftHistoryListInfo = null;
                    }
                    // Returns true whether or not a dto arrived; a missing dto only logs and
                    // leaves the info null.
                    return true;
                });

            yield return connection;
        }
    }
}
