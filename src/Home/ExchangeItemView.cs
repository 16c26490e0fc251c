/*
 * Lays out and animates the scrollable exchange list. SetView either shows the empty notice, or
 * sizes the drag area between the top and bottom border objects, creates a fixed pool of real
 * cells, gives it the virtual cells and plays a fade-zoom-in over the visible cells. The success
 * callback stored by SetOnExchangeSuccessAction is copied into each real cell when the pool is
 * built, so it must be set before SetView. Scrolling is turned off while the animation runs and
 * while a cell's window is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;

namespace Home {
    /// <summary>
    /// アイテムを並べて表示するためのViewのスクリプト. 
    /// </summary>
    public class ExchangeItemView : MonoBehaviourExtend {
        /// <summary>
        /// ネットワークで必要な情報はRealCellに渡す.受け取る情報はRealCell内でAction登録. 
        /// </summary>
        [SerializeField] private ListDragArea _itemListDragArea = null;

        /// <summary>
        /// アイテム用RealCellのprefab情報.
        /// </summary> 
        [SerializeField] private ExchangeItemListRealCell _exchangeItemListPrefab = null;

        /// <summary>
        /// 引数で受け取ったcellが存在しないときのお知らせGameObject.
        /// </summary>
        [SerializeField] private GameObject _nothingNoti = null;

        /// <summary>
        /// リストの下の枠の参照.
        /// </summary>
        [SerializeField] private GameObject _listBottomBorder = null;

        /// <summary>
        /// リストの上の枠の参照.
        /// </summary>
        [SerializeField] private GameObject _listTopBorder = null;

        /// <summary>
        /// 表示可能なCellの数（スクロール可能なのは11個から）.
        /// </summary>
        private const int MAX_CELL_NUM = 10;

        /// <summary>
        /// RealCellのイベント登録時に渡す変数保持用.
        /// </summary>
        private Action<List<Network.ExchangeListInfo>> _onExchangeSuccess = null;

        //
        // getter
        //
        public ListDragArea listDragArea {
            get {
                return _itemListDragArea;
            }
        }

        /// <summary>
        /// アイテム一覧表示用ViewのActiveを設定する.
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active) {
            this.gameObject.SetActive(active);
        }

        /// <summary>
        /// 表示することを選択したCell型のリストを基に、Viewの読み込みを行う.
        /// </summary>
        /// <param name="inputItemCells"></param>
        public void SetView(List<ListVirtualCellBase> inputItemCells) {
            // A null or empty list hides the drag area and shows the notice, leaving the existing
            // real cells as they are.
            if (inputItemCells == null || inputItemCells.Count <= 0) {
                _itemListDragArea.gameObject.SetActive(false);
                _nothingNoti.SetActive(true);
                return;
            }
            _itemListDragArea.gameObject.SetActive(true);
            _nothingNoti.SetActive(false);

            // 上下ボーダーからのエリアの長さを取得
            var distanceFromBorderTop = ScreenManager.ScreenHalfSize.y - _listTopBorder.transform.localPosition.y;
            // The top distance is half the screen height minus the top border's local y; the
            // bottom one is half the height plus the bottom border's local y plus 10. Both are
            // passed as absolute values. Example: half height 640 with the top border at 500 gives
            // 140.
            var distanceFromBorderBottom = ScreenManager.ScreenHalfSize.y + _listBottomBorder.transform.localPosition.y + 10f;

            // 売却リストの表示サイズ調整
            var changeListSize = new ListAreaSizeChanger(Mathf.Abs(distanceFromBorderTop), Mathf.Abs(distanceFromBorderBottom), 29f, 29f);
            changeListSize.ApplyTo(_itemListDragArea);

            // RealCellを、最大で10個入れて可変で移動させるのでその処理
            InitItemRealCell();
            // InitItemRealCell clears the area and adds a fresh pool, so calling SetView again
            // replaces the previous real cells.
            SetItemList(inputItemCells);

            // 表示アニメーション処理を開始する
            GetShowAnimation().Play();
        }

        /// <summary>
        /// 表示するアイテム一覧のアニメーション処理を返す.
        /// </summary>
        /// <returns></returns>
        public DG.Tweening.Sequence GetShowAnimation() {
            // アニメーション再生中はリストをスクロールできないようにしておく.
            _itemListDragArea.ScrollEnable = false;
            var animSequence = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(GetWidgetList());
            // Scrolling comes back on only through this callback at the end of the sequence, so a
            // sequence that is never played leaves scrolling off.
            animSequence.AppendCallback(() => { _itemListDragArea.ScrollEnable = true; });
            return animSequence;
        }

        /// <summary>
        /// アイテム交換成功後の処理を登録.
        /// </summary>
        /// <param name="action"></param>
        public void SetOnExchangeSuccessAction(Action<List<Network.ExchangeListInfo>> action) {
            _onExchangeSuccess = action;
        }

        //
        // ここから下Private関数
        //

        /// <summary>
        /// 最大で10個のCellを作成して使いまわせるように準備しておく.
        /// </summary>
        private void InitItemRealCell() {
            // Each of the MAX_CELL_NUM real cells gets the current success callback, plus window
            // handlers that stop scrolling while a window is open and restore it on close.
            _itemListDragArea.ListClear();
            for (int i = 0; i < MAX_CELL_NUM; ++i) {
                var _itemObj = ExchangeItemListRealCell.Initialize(_exchangeItemListPrefab, this.gameObject);
                _itemObj.OnExchangeSuccess = _onExchangeSuccess;
                _itemObj.OnWindowOpen = () => { _itemListDragArea.ScrollEnable = false; };
                _itemObj.OnWindowClose = () => { _itemListDragArea.ScrollEnable = true; };
                _itemListDragArea.CellAdd(_itemObj);
            }
        }

        /// <summary>
        /// 引数で受け取ったCell配列を基に、ListDragAreaを更新する.
        /// </summary>
        /// <param name="inputCells"></param>
        private void SetItemList(List<ListVirtualCellBase> inputCells) {
            _itemListDragArea.SetVirtualCellList(inputCells);
            _itemListDragArea.SortUpdate();
            _itemListDragArea.SetInitialize();
        }

        /// <summary>
        /// 表示用の全UIWidget配列を返す.
        /// </summary>
        /// <returns></returns>
        private List<UIWidget> GetWidgetList() {
            List<UIWidget> widgetList = new List<UIWidget>();
            // Only real cells currently in view are animated; cells of other types are skipped.
            var inViewCells = _itemListDragArea.DragObject.GetRealCellsInView();
            foreach (var row in inViewCells) {
                foreach (var cell in row) {
                    var realCell = cell as ExchangeItemListRealCell;
                    if (realCell != null) {
                        widgetList.Add(realCell.BaseWidget);
                    }
                }
            }
            return widgetList;
        }
    }
}
