/*
 * Builds and animates a scrollable list of the user's cards for a home screen, with empty hooks
 * that subclasses override for each display state. On enable, the subclass start hook runs first,
 * then SetCardList fetches, filters and sorts the cards, creates the real cells once (or again
 * when forced), feeds the virtual cells to the drag area, restores a passed scroll position and
 * fades the visible cells in. isSetList is set from the start of a rebuild until its fade sequence
 * ends, and the sort and order buttons ignore presses while it is set. Sort settings are read and
 * saved per display state, with a rarity-descending default when none is saved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using System;
using System.Collections;

namespace Home.Card
{
    public class CardDisplayBase : HomeDisplayBase
    {
        /// <summary>
        /// Template instantiated in SetCardList to make each real cell, as many times as
        /// CardDisplayUtil.CalcRealCellCount returns.
        /// </summary>
        [SerializeField]
        private CardThumbRealCell cellPrefab;

        [SerializeField]
        protected ListDragArea listDragArea;

        [SerializeField]
        protected ListDragObject listDragObject;

        [SerializeField]
        protected CardSortBtn cardSortBtn;

        [SerializeField]
        protected GameObject nothingLabelRoot;

        /// <summary>
        /// Set once the real cells exist; cleared on disable so the next enable builds them again,
        /// and a forced SetCardList rebuilds them regardless.
        /// </summary>
        private bool _initializeRealCell = false;

        /// <summary>
        /// Delay in seconds prepended to the list fade-in; it is 1 while the screen is being
        /// enabled and 0 once enabling completes, so later rebuilds such as re-sorts fade in at
        /// once.
        /// </summary>
        protected float cellAnimInterval = 1f;

        private AssetLoader _loader;

        /// <summary>
        /// Starts as an empty read-only list so it is never null before the first GetVirtualCards.
        /// </summary>
        protected ReadOnlyCollection<Network.UserCardInfo> userCards = new List<Network.UserCardInfo>().AsReadOnly();

        /// <summary>
        /// One entry per card after filtering and sorting; its count decides how many real cells
        /// are created.
        /// </summary>
        protected List<ListVirtualCellBase> virtualCards = new List<ListVirtualCellBase>();

        protected List<CardThumbRealCell> realCells = new List<CardThumbRealCell>();

        private UIPanel __panel;
        /// <summary>
        /// Looks up the UIPanel on this object on first use and caches it; the lookup repeats while
        /// the cached value compares as null.
        /// </summary>
        public UIPanel panel
        {
            get
            {
                if (__panel == null)
                {
                    __panel = GetComponent<UIPanel>();
                }
                return __panel;
            }
        }

        /// <summary>
        /// Passed with the virtual cell count to CardDisplayUtil.CalcRealCellCount to work out how
        /// many real cells to create.
        /// </summary>
        protected virtual int CELL_COUNT
        {
            get
            {
                return 28;
            }
        }

        /// <summary>
        /// When a subclass returns false, SetCardList and the sort button updates do nothing.
        /// </summary>
        protected virtual bool USE_LIST
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// While true, the sort and order buttons are ignored and SetEnableInputAction keeps
        /// scrolling off.
        /// </summary>
        public bool isSetList { get; protected set; } = false;

        //ホームに表示されているかどうか
        protected virtual HomeSceneManager.DisplayState GetDisplayState()
        {
            return HomeSceneManager.DisplayState.CARD_LIST;
        }

        /// <summary>
        /// Returns 0 when the drag area or its drag object is missing.
        /// </summary>
        public float ScrollPosition
        {
            get
            {
                if (this.listDragArea != null && this.listDragArea.DragObject != null) return this.listDragArea.DragObject.GetDragObjectPosition();


                return 0f;
            }
        }

        /// <summary>
        /// The delay is reset to 1 here so the first fade-in after enabling waits a second.
        /// </summary>
        protected sealed override IEnumerator OnHomeEnableStartCoroutine()
        {
            this.cellAnimInterval = 1f;
            // 描画に時間が掛かるため、最後にカードリストを更新する
            yield return this.StartCoroutine(this.OnCardEnableStartCoroutine());
            yield return this.StartCoroutine(this.SetCardList());
        }

        protected virtual IEnumerator OnCardEnableStartCoroutine()
        {
            this.OnCardEnableStart();

            yield break;
        }

        protected virtual void OnCardEnableStart()
        {
        }

        /// <summary>
        /// The delay is zeroed before the subclass hook, so any list rebuild from here on fades in
        /// without waiting.
        /// </summary>
        protected sealed override void OnHomeEnableComplete()
        {
            this.cellAnimInterval = 0f;
            this.OnCardEnableComplete();
            base.OnHomeEnableComplete();
        }

        protected virtual void OnCardEnableComplete()
        {
        }

        /// <summary>
        /// Cells are cleared only when a drag area exists, and the flag reset makes the next
        /// SetCardList create new real cells.
        /// </summary>
        protected sealed override IEnumerator OnHomeDisableStartCoroutine()
        {
            if (listDragArea != null)
            {
                this.listDragArea.ListClear();
                this.realCells.Clear();
                _initializeRealCell = false;
            }

            this.OnCardDisableStart();
            yield break;
        }

        protected virtual void OnCardDisableStart()
        {

        }

        protected sealed override void OnHomeDisableComplete()
        {
            this.OnCardDisableComplete();
            base.OnHomeDisableComplete();
        }

        protected virtual void OnCardDisableComplete()
        {

        }

        /// <summary>
        /// force rebuilds the real cells even when they already exist; without it only the virtual
        /// cell data is replaced and the existing real cells are reused.
        /// </summary>
        protected IEnumerator SetCardList(bool force = false)
        {
            // Returns before setting isSetList, so a screen without a list never blocks its sort
            // buttons.
            if (this.listDragArea == null || this.listDragObject == null || !USE_LIST)
            {
                yield break;
            }

            this.isSetList = true;
            if (this.cardSortBtn != null)
            {
                // Plain assignment on every run, so the handlers are replaced rather than added
                // again.
                this.cardSortBtn.onClickSort = this.OnSortButton;
                this.cardSortBtn.onClickOrder = this.OnOrderButton;
                this.SetCardSortBtn();
            }

            // Cards must be fetched before the real cell count is worked out, since that count
            // depends on virtualCards.Count.
            this.GetVirtualCards();
            this.SetCardListTask();

            if (_initializeRealCell == false || force == true)
            {
                this._initializeRealCell = true;
                this.listDragArea.ListClear();
                this.realCells.Clear();

                yield return null;

                var _cellCount = CardDisplayUtil.CalcRealCellCount(virtualCards.Count, CELL_COUNT);

                for (int i = 0; i < _cellCount; i++)
                {
                    // Each cell gets the display state and this class's click and long-press
                    // handlers, which subclasses override.
                    var cell = GameObject.Instantiate(cellPrefab);
                    cell.SetUp(GetDisplayState(), this.ClickCard, this.LongPressCard);
                    this.realCells.Add(cell);
                    this.listDragArea.CellAdd(cell);
                }
            }

            // IListVirtualCellに変換
            var inputCells = new List<ListVirtualCellBase>();
            // Copies into a new list, so the drag area gets its own list rather than virtualCards
            // itself.
            foreach (var cell in this.virtualCards)
            {
                inputCells.Add(cell);
            }

            // Subclass hook runs before the drag area receives the cells.
            OnCardListStart();
            this.listDragArea.SetVirtualCellList(inputCells);
            this.listDragArea.SortUpdate();

            this.listDragArea.SetInitialize();

            float scrollPosition = 0f;
            // Uses a scroll position only when the display change passed a CardBaseParameter with
            // a non-zero value; otherwise the list starts at 0.
            CardBaseParameter param = Parameter.parameter as CardBaseParameter;
            if (param != null && param.scrollPosition != 0f)
            {
                scrollPosition = param.scrollPosition;
            }

            // ListDragArea.OnDragObjectStart参照　S字になぞられる際の余白
            listDragObject.edgeStart = listDragObject.edgeStart - 10f;

            // 呼び出している位置の上下に表示されている、realCells表示内容を更新
            listDragObject.Initialize(scrollPosition);

            // 現在のstate.positionの値で、realCells表示内容を更新
            listDragObject.SetDragObjectPosition(scrollPosition, false);


            // Waits one frame after positioning before the cells' position and alpha are reset.
            yield return null;


            realCells.ForEach(cell =>
            {
                cell.ResetPositionAndAlpha();
            });


            //ログイン中のホームアニメーションが終了するまで待たせる
            listDragObject.scrollEnable = false;

            // Starts as an empty sequence; in the card detail state no fade is built and the
            // sequence only runs the callback below.
            Sequence seq = DOTween.Sequence();
            if (manager.currentState != HomeSceneManager.DisplayState.CARD_DETAIL)
            {
                seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetRealCellWidgets(), false);
                if (cellAnimInterval > 0.0f)
                {
                    // Example: on the first enable cellAnimInterval is 1, so the fade starts one
                    // second in; after OnHomeEnableComplete it is 0 and no interval is added.
                    seq.PrependInterval(cellAnimInterval);
                }
            }

            seq.AppendCallback(() =>
            {
                // Scrolling stays off while a tutorial popup is showing, but isSetList is still
                // cleared and the completion hook still runs.
                if (!manager.popupTutorialController.isShowing)
                {
                    listDragObject.scrollEnable = true;
                }

                isSetList = false;

                OnCardListComplete();
            });

            seq.Play();
        }

        protected virtual void OnCardListStart()
        {
        }

        protected virtual void OnCardListComplete()
        {
        }

        /// <summary>
        /// Reads the current sort parameter each time, so a saved change takes effect on the next
        /// SetCardList.
        /// </summary>
        protected virtual void GetVirtualCards()
        {
            this.userCards = CardDisplayUtil.GetUserCards();
            this.virtualCards = CardDisplayUtil.CreateVirtualCells(CardDisplayUtil.FilterAndSortCards(this.userCards, GetCardSortParameter()));
        }

        protected void SetCardSortBtn()
        {
            if (this.cardSortBtn != null && USE_LIST)
            {
                this.cardSortBtn.UpdateContent(GetCardSortParameter());
            }
        }

        /// <summary>
        /// Shows the given settings directly instead of reading the saved ones.
        /// </summary>
        protected void SetCardSortBtn(CardSortParameter param)
        {
            if (this.cardSortBtn != null && USE_LIST)
            {
                this.cardSortBtn.UpdateContent(param);
            }
        }

        /// <summary>
        /// Hook run after the cards are fetched and before the real cells are built.
        /// </summary>
        protected virtual void SetCardListTask()
        {

        }


        /// <summary>
        /// Passed to each real cell in SetCardList; empty here for subclasses to fill.
        /// </summary>
        public virtual void ClickCard(CardThumbVirtualCell cell)
        {
        }

        public virtual void LongPressCard(CardThumbVirtualCell cell)
        {
        }

        /// <summary>
        /// 状態別のカードソートパラメータを返します
        /// </summary>
        /// <returns>CardSortParameter インスタンス</returns>
        protected CardSortParameter GetCardSortParameter()
        {
            var param = DalnomexDataManager.GetCardSortParameter(GetDisplayState());

            // 対象状態のソートパラメータが無効な場合は、デフォルトのソートパラメータを返却します。
            if (param == null) param = CreateDefaultSortParameter();

            return param;
        }

        /// <summary>
        /// Used only when nothing is saved for the current state; the result is not saved here.
        /// </summary>
        protected virtual CardSortParameter CreateDefaultSortParameter()
        {
            // 対象状態のソートパラメータが無効な場合は、デフォルトのソートパラメータを返却します。
            CardSortParameter param = new CardSortParameter();
            param.cardSortType = CardSortParameter.CardSortType.RARE;
            param.sortOrder = CardSortParameter.SortOrder.DESC;
            return param;
        }

        /// <summary>
        /// ソートボタン押下時の処理
        /// </summary>
        public void OnSortButton()
        {
            // Ignored while a rebuild is in progress, so a popup cannot open mid-animation.
            if (this.isSetList) return;

            // The archive state passes true to the popup's SetContent and the other states pass
            // false; otherwise both paths are the same.
            if (GetDisplayState() == HomeSceneManager.DisplayState.CARD_ARCHIVE)
            {
                _OnArchiveSortButton();
            }
            else
            {
                _OnNormalSortButton();
            }
        }

        /// <summary>
        /// before is read first and the popup edits a clone of it, so before keeps the old values
        /// for the comparison after closing.
        /// </summary>
        private void _OnArchiveSortButton()
        {
            // 更新前のソートパラメータ
            CardSortParameter before = GetCardSortParameter();

            // ソート設定ポップアップ表示
            var popup = CardSortWindow.Create(gameObject);

            // Scrolling stays off while the popup is open and is turned back on by
            // _OnSortPopupComplete after the close button.
            listDragObject.scrollEnable = false;
            popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE,
            () =>
            {
                CardSortParameter after = popup.GetParam();

                // The new settings are saved before the comparison, whether or not they changed.
                DalnomexDataManager.SetCardSortParameter(after, GetDisplayState());

                popup.Close();

                _OnSortPopupComplete(before, after);

            });
            popup.SetContent(before.CreateClone(), true);
            popup.Open();

        }

        /// <summary>
        /// Same flow as the archive path, with false passed to SetContent.
        /// </summary>
        private void _OnNormalSortButton()
        {
            // 更新前のソートパラメータ
            CardSortParameter before = GetCardSortParameter();

            // ソート設定ポップアップ表示
            var popup = CardSortWindow.Create(gameObject);
            listDragObject.scrollEnable = false;
            popup.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE,
                () =>
                {
                    CardSortParameter after = popup.GetParam();

                    DalnomexDataManager.SetCardSortParameter(after, GetDisplayState());

                    popup.Close();

                    _OnSortPopupComplete(before, after);

                });



            popup.SetContent(before.CreateClone(), false);
            popup.Open();
        }

        /// <summary>
        /// ソート設定ポップアップ表示後の処理
        /// </summary>
        private void _OnSortPopupComplete(CardSortParameter before, CardSortParameter after)
        {
            // パラメータが変更されていない場合はカードリスト再生成を行わない。
            if (before.Equals(after))
            {
                listDragObject.scrollEnable = true;
                return;
            }

            // force makes SetCardList rebuild the real cells, whose count follows the new
            // virtualCards.Count.
            this.SetCardSortBtn(after);
            StartCoroutine(this.SetCardList(true));
            // Runs once the coroutine reaches its first yield; SetCardList turns scrolling off
            // again later and back on when its fade ends.
            listDragObject.scrollEnable = true;
        }

        /// <summary>
        /// 並び替え順序変更ボタン押下時の処理
        /// </summary>
        public void OnOrderButton()
        {
            if (this.isSetList) return;

            // Flips only the order, e.g. ASC becomes DESC, keeps the sort type, and saves it
            // before rebuilding.
            var param = this.GetCardSortParameter();

            //昇順降順を反転させてセット
            param.sortOrder = param.sortOrder == CardSortParameter.SortOrder.ASC ? CardSortParameter.SortOrder.DESC : CardSortParameter.SortOrder.ASC;
            DalnomexDataManager.SetCardSortParameter(param, GetDisplayState());
            this.SetCardSortBtn(param);

            // Not forced, so the existing real cells are kept and only the virtual data is
            // re-sorted.
            StartCoroutine(this.SetCardList());
        }

        /// <summary>
        /// カードセルのWidgetをリストで返却する
        /// </summary>
        public List<UIWidget> GetRealCellWidgets()
        {
            // Takes the widget on each visible cell's first child; cells without children are
            // skipped, so the result can be shorter than the cell list.
            List<UIWidget> result = new List<UIWidget>();
            // This local shadows the realCells field and holds only the cells in view.
            var realCells = GetRealCells();

            realCells.ForEach(cell =>
            {
                if (cell.transform.childCount > 0)
                    result.Add(cell.transform.GetChild(0).GetComponent<UIWidget>());
            });

            return result;
        }

        /// <summary>
        /// 表示中のカードセルをリストで返却する
        /// </summary>
        public List<ListRealCellBase> GetRealCells(bool allCells = false)
        {
            List<ListRealCellBase> result = new List<ListRealCellBase>();

            if (allCells)
            {
                var cells = this.listDragObject.GetRealCellsAll();

                foreach (ListRealCellBase cell in cells)
                {
                    result.Add(cell);
                }
            }
            else
            {
                var rows = this.listDragObject.GetRealCellsInView();

                foreach (List<ListRealCellBase> row in rows)
                {
                    foreach (ListRealCellBase cell in row)
                    {
                        result.Add(cell);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Enabling input still leaves scrolling off while isSetList is true.
        /// </summary>
        public override void SetEnableInputAction(bool enable)
        {
            if (this.listDragArea == null)
            {
                return;
            }

            if (enable)
            {
                listDragArea.ScrollEnable = !this.isSetList;
            }
            else
            {
                listDragArea.ScrollEnable = false;
            }
        }
    }
}
