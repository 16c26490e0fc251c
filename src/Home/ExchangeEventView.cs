/*
 * Lists exchange events in a scrolling drag area, or shows a nothing notice when the list is null
 * or empty. SetView sizes the area from the screen half height and two border markers. It then
 * rebuilds a fixed pool of real cells bound to OnClick, hands the area the virtual cells, and
 * plays a fade-zoom entry. Scrolling stays off until that entry finishes. DestroyAllImage frees
 * the images of the event cells that are currently in view.
 */
namespace Home
{
	using UnityEngine;
	using System.Collections.Generic;
	using TalsaRa;
	using DG.Tweening;

	/// <summary>
	/// Exchange event view.
	/// </summary>
	public class ExchangeEventView : MonoBehaviourExtend
	{
		/// <summary>
		/// セル表示数.
		/// </summary>
		private const int MAX_CELL_NUM = 10;

		[SerializeField]
		private ListDragArea _eventListDragArea;
		[SerializeField]
		private ExchangeEventListRealCell _exchangeEventListPrefab;

		[SerializeField]
		private GameObject _nothingNoti;

		[SerializeField]
		private GameObject _listBottomBorder;
		[SerializeField]
		private GameObject _listTopBorder;

		/// <summary>
		/// Gets or sets the on click.
		/// セルのクリック処理.
		/// </summary>
		/// <value>The on click.</value>
		public System.Action<ExchangeEventListVirtualCell> OnClick
		{
			// Each real cell receives this delegate when InitEventRealCell creates it, so assign
			// it before calling SetView.
			get;
			set;
		}

		/// <summary>
		/// Gets the event list drag area.
		/// </summary>
		/// <value>The event list drag area.</value>
		public ListDragArea listDragArea
		{
            get { return _eventListDragArea; }
		}

		/// <summary>
		/// アクティブ切り替え.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

        /// <summary>
        /// 初期化 & 表示.
        /// </summary>
        /// <param name="inputEventCells">エキスチェンジイベントリスト.</param>
        public void SetView(List<ListVirtualCellBase> inputEventCells)
        {
            if (inputEventCells != null && inputEventCells.Count > 0)
            {
                _eventListDragArea.gameObject.SetActive(true);
                _nothingNoti.SetActive(false);

                float topOffset;
                float bottomOffset;

                Vector2 offsetPos = ScreenManager.ScreenHalfSize;
                // Example: with a half height of 320 and the top border at y 250, the top offset
                // is 70.
                topOffset = offsetPos.y - _listTopBorder.transform.localPosition.y;
                // Example: with a half height of 320 and the bottom border at y -280, the bottom
                // offset is 320 - 280 + 10 = 50.
                bottomOffset = ScreenManager.ScreenHalfSize.y + _listBottomBorder.transform.localPosition.y + 10f;

                var areaSizeChanger = new ListAreaSizeChanger(
                    topOffset, bottomOffset,
                    29f,
                    29f
                );
                areaSizeChanger.ApplyTo(_eventListDragArea);

                // The real cells must exist before the virtual list is assigned to them.
                InitEventRealCell();
                SetEventList(inputEventCells);

                // The entry animation plays only in the non-empty branch, so it never unlocks
                // scrolling on an empty list.
                GetShowAnimation().Play();
            }
            else
            {
                _eventListDragArea.gameObject.SetActive(false);
                _nothingNoti.SetActive(true);
            }
        }

        /// <summary>
        /// イベントエントリー呼び出し.
        /// </summary>
        /// <returns>The show animation.</returns>
        public Sequence GetShowAnimation()
        {
            // Scrolling stays disabled until the callback at the end of the sequence runs. A
            // caller that never plays the returned sequence leaves scrolling off.
            _eventListDragArea.ScrollEnable = false;

            Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(GetEventCellWidgetList());

            seq.AppendCallback(() =>
            {
                _eventListDragArea.ScrollEnable = true;
            });

            return seq;
        }

        /// <summary>
        /// セル生成.
        /// </summary>
        private void InitEventRealCell()
        {
            // Clearing first keeps the pool at MAX_CELL_NUM when SetView is called again.
            _eventListDragArea.ListClear();

            // Exactly MAX_CELL_NUM real cells are added, whatever the number of virtual cells.
            for (int i = 0; i < MAX_CELL_NUM; i++)
            {
                _eventListDragArea.CellAdd(ExchangeEventListRealCell.Initialize(_exchangeEventListPrefab, OnClick));
            }
        }

        /// <summary>
        /// セルにデータ格納.
        /// </summary>
        /// <param name="inputCells"></param>
        private void SetEventList(List<ListVirtualCellBase> inputCells)
        {
            _eventListDragArea.SetVirtualCellList(inputCells);
            _eventListDragArea.SortUpdate();
            _eventListDragArea.SetInitialize();
        }

        /// <summary>
        /// Gets the event cell widget list.
        /// </summary>
        /// <returns>The event cell widget list.</returns>
        private List<UIWidget> GetEventCellWidgetList()
        {
            var eventWidgetList = new List<UIWidget>();
            // Only cells reported as in view get animated. The nested lists are flattened, and
            // cells of other types are skipped.
            List<List<ListRealCellBase>> cellsInView = _eventListDragArea.DragObject.GetRealCellsInView();
            foreach (List<ListRealCellBase> widgetList in cellsInView)
            {
                foreach (ListRealCellBase cell in widgetList)
                {
                    ExchangeEventListRealCell json = cell as ExchangeEventListRealCell;
                    if (json != null)
                    {
                        eventWidgetList.Add(json.BaseWidget);
                    }
                }
            }
            return eventWidgetList;
        }

        /// <summary>
        /// イベントセルの画像を 破棄する.
        /// </summary>
        public void DestroyAllImage()
        {
            // Only cells currently in view are visited, so images of cells outside the view are
            // not destroyed here.
            List<List<ListRealCellBase>> cellsInView = _eventListDragArea.DragObject.GetRealCellsInView();
            foreach (List<ListRealCellBase> widgetList in cellsInView)
            {
                foreach (ListRealCellBase cell in widgetList)
                {
                    ExchangeEventListRealCell json = cell as ExchangeEventListRealCell;
                    if (json != null)
                    {
                        json.DestroyImage();
                    }
                }
            }
        }
    }
}
