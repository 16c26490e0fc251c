/*
 * Shows the rival list in a ListDragArea and owns the change-view and refresh buttons. The first
 * SetView sizes the scroll area, creates MAX_CELL_NUM rows carrying the click callback set earlier
 * through SetCellClickAction, and wires the change-view button; later calls with isUpdate only
 * rebind data. Every call then slides the rows in with a fade while scrolling is off. The
 * change-view button switches every row between its description and team views.
 */
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Home
{
	/// <summary>
	/// アリーナ対戦相手表示View
	/// </summary>
	public class ArenaRivalView : MonoBehaviourExtend
	{
		#region Constants
		/// <summary>再利用ListCell生成数</summary>
		private const int MAX_CELL_NUM = 8;
		#endregion

		#region Serialize

		/// <summary>
		/// アリーナ対戦相手用のドラッグエリア
		/// </summary>
		[SerializeField] private ListDragArea _rivalListDragArea;
		/// <summary>
		/// 対戦相手用のRealListCellのPrefab
		/// </summary>
		[SerializeField] private ArenaRivalListRealCell _arenaRivalListPrefab;
		/// <summary>
		/// リストの切り替えを行うボタン
		/// </summary>
		[SerializeField] private DalnomexButtonBase _changeViewButton;
		/// <summary>
		/// リストの更新を行うボタン
		/// </summary>
		[SerializeField] private DalnomexButtonBase _updateViewButton;
		/// <summary>
		/// ListDragAreaのBottomPointサイズ調整用
		/// </summary>
		[SerializeField] private GameObject _listBottomBorder;
		/// <summary>
		/// ListDragAreaのTopPointサイズ調整用
		/// </summary>
		[SerializeField] private GameObject _listTopBorder;

		#endregion

		#region Private Property

		/// <summary>
		/// セルで選択されたときのコールバック
		/// </summary>
		private System.Action<ArenaRivalListVirtualCell> _onClick;

		#endregion

		#region Public Methods

		/// <summary>
		/// 表示View更新
		/// </summary>
		/// <param name="inputCells">表示内容</param>
		public void SetView(List<ListVirtualCellBase> inputCells, bool isUpdate = false)
		{
			float topPoint;
			float bottomPoint;

			// Only this path builds the rows, so SetCellClickAction must already have been called;
			// rows take _onClick when created and do not see later changes.
			if (!isUpdate)
			{
				// Insets from half the screen height and the border objects' local y; the bottom
				// adds 10 more units.
				topPoint = ScreenManager.ScreenHalfSize.y - _listTopBorder.transform.localPosition.y;
				bottomPoint = ScreenManager.ScreenHalfSize.y + _listBottomBorder.transform.localPosition.y + 10.0f;
				new ListAreaSizeChanger(topPoint, bottomPoint).ApplyTo(_rivalListDragArea);

				InitRivalRealCell();

				SetChangeViewButton();
			}

			SetRivalList(inputCells);

			// Scrolling is blocked during the slide-in and turned back on by the sequence's final
			// callback.
			_rivalListDragArea.ScrollEnable = false;
			Sequence seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(GetCellWidgetList(), false);
			seq.AppendCallback(()=>
			{
				_rivalListDragArea.ScrollEnable = true;
			});
			seq.Play();
		}

		/// <summary>
		/// セルがクリックされたときの処理を設定
		/// </summary>
		/// <param name="action">クリック処理</param>
		public void SetCellClickAction(System.Action<ArenaRivalListVirtualCell> action)
		{
			_onClick = action;
		}

		/// <summary>
		/// 更新ボタンが押されたときの挙動を設定
		/// </summary>
		/// <param name="action">クリック処理</param>
		public void SetUpdateButtonClickAction(System.Action action)
		{
			// Replaces any earlier handler.
			_updateViewButton.onClick = action;
		}

		/// <summary>
		/// 対戦相手のListCell初期化
		/// </summary>
		private void InitRivalRealCell()
		{
			_rivalListDragArea.ListClear();
			for (int i = 0; i < MAX_CELL_NUM; i++)
			{
				ArenaRivalListRealCell cell = ArenaRivalListRealCell.Initialize(_arenaRivalListPrefab, _onClick);
				_rivalListDragArea.CellAdd(cell);
			}
		}

		/// <summary>
		/// 対戦相手リスト情報設置
		/// </summary>
		/// <param name="inputCells">リスト更新情報</param>
		private void SetRivalList(List<ListVirtualCellBase> inputCells)
		{
			_rivalListDragArea.SetVirtualCellList(inputCells);
			_rivalListDragArea.SortUpdate();
			_rivalListDragArea.SetInitialize();
		}

		/// <summary>
		/// 切り替えボタンの挙動を設定
		/// </summary>
		private void SetChangeViewButton()
		{
			// Applies to every pooled row, visible or not; all rows start in DESC and toggle
			// together, so they stay in the same mode.
			_changeViewButton.onClick = ()=>
			{
				foreach (var cell in _rivalListDragArea.DragObject.GetRealCellsAll())
				{
					ArenaRivalListRealCell readCell = cell as ArenaRivalListRealCell;
					readCell.ChangeViewMode();
				}
			};
		}
		#endregion
		/// <summary>
		/// Collects each rival row's BaseWidget for the slide-in; rows of other types are skipped.
		/// </summary>
		private List<UIWidget> GetCellWidgetList()
		{
			List<UIWidget> widgetList = new List<UIWidget>();
			ReadOnlyCollection<ListRealCellBase> cellsAll = _rivalListDragArea.DragObject.GetRealCellsAll();
			foreach (var cellBase in cellsAll)
			{
				ArenaRivalListRealCell cell = cellBase as ArenaRivalListRealCell;
				if(cell != null)
				{
					widgetList.Add(cell.BaseWidget);
				}
			}
			return widgetList;
		}
	}
}
