/*
 * Builds the gift-history page from three parts. A drag list has a fixed set of five real cells
 * fed by one virtual cell per history entry. A bottom bar holds a page selector, and a message
 * appears when the list is empty. Callers create it from a prefab and store the page data with
 * UpdateGiftHistoryListInfo. UpdateContents then sets up the bar, shows or hides the message,
 * rebuilds the cells and turns scrolling back on. A pager click in the bar stops scrolling until
 * the next UpdateContents.
 */
using Network;
using TalsaRa;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Home.GiftBox
{
    public class GiftHistoryContents : MonoBehaviourExtend
    {
        private const string PREFAB_PATH = "Prefabs/Window/GiftBox/GiftHistoryContents";
        /// <summary>
        /// Number of real cell instances created on each rebuild, whatever the number of entries.
        /// </summary>
        private const int _cellCount = 5;

        [SerializeField] public GiftHistoryBottomBar _bottomBar;
        [SerializeField] private ListDragArea _listDragArea;
        [SerializeField] public GiftHistoryListRealCell _giftHistoryModulePrefab;
        [SerializeField] private GameObject _nothingBaseGo;
        [SerializeField] private UILabel _nothingUILabel;

        private GiftHistoryListInfo _giftHistoryListInfo;

        private List<GiftHistoryListVirtualCell> _cells;

        private Action<List<string>> _onReceiveListHandler;


        public static GiftHistoryContents Create(GameObject parent)
        {
            // Loads the prefab from Resources, parents it under parent with a local transform, and
            // copies the parent's layer onto it.
            GiftHistoryContents _giftHistoryContents = Instantiate(Resources.Load<GiftHistoryContents>(PREFAB_PATH));
            _giftHistoryContents.AddChildWithLocalTransform(_giftHistoryContents.gameObject, parent);
            _giftHistoryContents.SetLayer(parent.layer);

            return _giftHistoryContents;
        }

        public void Initialize()
        {
        }

        public void RegisterPageSelectorListener(Action<int> onClickPageSelector)
        {
            _bottomBar.RegisterPageSelectorLisner(onClickPageSelector);
        }

        public void UpdateContents()
        {
            _bottomBar.SetUp(this._giftHistoryListInfo);
            // Scrolling stops on a pager click; StartScroll at the end of this method turns it
            // back on.
            _bottomBar.OnClickPager = StopScroll;

            // With entries, the bar is active and the empty message hidden. With none, the bar is
            // off and _ChangeNoticeUI(true) shows the message.
            if (_giftHistoryListInfo.GiftHistoryListCount > 0)
            {
                _bottomBar.ActiveBehaviour(true);
                _ChangeNoticeUI(false);
            }
            else
            {
                _bottomBar.ActiveBehaviour(false);
                _ChangeNoticeUI(true);
            }

            ModuleSetup();

            StartScroll();
        }

        public void UpdateGiftHistoryListInfo(GiftHistoryListInfo giftHistoryListInfo)
        {
            this._giftHistoryListInfo = giftHistoryListInfo;
        }

        public void ModuleSetup()
        {
            // The real cells are created first, then the virtual list is bound and sorted, and the
            // scroll position is reset last.
            InitRealCell();
            SetModules();
            ResetScroll();
        }

        private void InitRealCell()
        {
            // Existing cells are cleared before five fresh prefab copies are added.
            _listDragArea.ListClear();

            for(int idx = 0; idx < _cellCount; idx++)
            {
                GiftHistoryListRealCell module = CreateGiftHistoryModule();
                _listDragArea.CellAdd(module);
            }
        }

        private void SetModules()
        {
            // Each entry becomes a virtual cell carrying its index. They are then copied into a
            // base-typed list, because a List of the derived type can't be passed where
            // List<ListVirtualCellBase> is expected.
            _cells = new List<GiftHistoryListVirtualCell>();

            int _length = _giftHistoryListInfo.GiftHistoryListCount;
            for (int idx = 0; idx < _length; idx++)
            {
                var _item = new GiftHistoryListVirtualCell(idx, _giftHistoryListInfo.GiftHistoryInfoList[idx]);
                _cells.Add(_item);
            }

            List<ListVirtualCellBase> _virtualList = new List<ListVirtualCellBase>();
            foreach (GiftHistoryListVirtualCell _cell in _cells)
            {
                _virtualList.Add(_cell);
            }

            _listDragArea.SetVirtualCellList(_virtualList);
            _listDragArea.SortUpdate();
        }

        private GiftHistoryListRealCell CreateGiftHistoryModule()
        {
            return Instantiate(_giftHistoryModulePrefab);
        }

        private void ResetScroll()
        {
            _listDragArea.SetInitialize();
        }

        public void ResetContainer()
        {
            _listDragArea.ListClear();
            // _cells is null until SetModules has run at least once.
            _cells.Clear();
            ResetScroll();
        }

        public void StopScroll()
        {
            _listDragArea.ScrollEnable = false;
        }

        public void StartScroll()
        {
            _listDragArea.ScrollEnable = true;
        }

        public void OnClickReceive(string giftId)
        {
            Debug.Log("OnClickReceive : " + giftId);

            List<string> _giftIdList;
            // The single id is passed on as a one-element list; with no handler registered, the
            // click is only logged.
            _giftIdList = new List<string> { giftId };

            if (_onReceiveListHandler != null) _onReceiveListHandler(_giftIdList);
        }

        public void RegisterOnReceiveListHandler(Action<List<string>> onReceiveListHandler)
        {
            // Replaces any earlier handler instead of adding to it.
            _onReceiveListHandler = onReceiveListHandler;
        }

        private void _ChangeNoticeUI(Boolean hasList)
        {
            // True shows the empty-list message with its localized text, and false hides it.
            if (hasList)
            {
                _nothingBaseGo.SetActive(true);
                _nothingUILabel.text = Localize.Get("giftbox.history_window.no_list.message");
            }
            else
            {
                _nothingBaseGo.SetActive(false);
            }
        }
    }
}
