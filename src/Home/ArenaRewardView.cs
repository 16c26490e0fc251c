/*
 * Shows the grade reward list in a ListDragArea. SetView sizes the scroll area from two border
 * objects, rebuilds the pool of reusable rows and then hands over the virtual cells. The rows must
 * exist before the virtual list is bound and laid out, so these steps keep this order.
 */
namespace Home
{
	using System.Collections.Generic;
	using TalsaRa;
	using UnityEngine;

	/// <summary>
	/// アリーナ報酬一覧表示View
	/// </summary>
	public class ArenaRewardView : MonoBehaviourExtend
	{
		#region Constants

		/// <summary>再利用ListCell生成数</summary>
		private const int MAX_CELL_NUM = 8;

		#endregion

		#region Serialize

		/// <summary>
		/// アリーナランク報酬リスト用のドラッグエリア
		/// </summary>
		[SerializeField] private ListDragArea _rewardListDragArea;
		/// <summary>
		/// ランク報酬用のRealListCellのPrefab
		/// </summary>
		[SerializeField] private ArenaRewardListRealCell _arenaRewardListPrefab;
		/// <summary>
		/// ListDragAreaのBottomPointサイズ調整用
		/// </summary>
		[SerializeField] private GameObject _listBottomBorder;
		/// <summary>
		/// ListDragAreaのTopPointサイズ調整用
		/// </summary>
		[SerializeField] private GameObject _listTopBorder;

		#endregion

		#region Public Methods

		/// <summary>
		/// 段位一覧表示View更新
		/// </summary>
		/// <param name="inputCells">表示内容</param>
		public void SetView(List<ListVirtualCellBase> inputCells)
		{
			// Insets come from half the screen height and the border objects' local y positions;
			// the bottom inset gets 10 more units.
			float topPoint = ScreenManager.ScreenHalfSize.y - _listTopBorder.transform.localPosition.y;
			float bottomPoint = ScreenManager.ScreenHalfSize.y + _listBottomBorder.transform.localPosition.y + 10.0f;
			new ListAreaSizeChanger(topPoint, bottomPoint).ApplyTo(_rewardListDragArea);

			InitRealCell();

			SetRewardList(inputCells);

		}

		/// <summary>
		/// ListCell初期化
		/// </summary>
		private void InitRealCell()
		{
			// Runs before adding rows so rows from an earlier SetView call are cleared out rather
			// than added to.
			_rewardListDragArea.ListClear();
			for (int i = 0; i < MAX_CELL_NUM; i++)
			{
				ArenaRewardListRealCell cell = ArenaRewardListRealCell.Initialize(_arenaRewardListPrefab);
				_rewardListDragArea.CellAdd(cell);
			}
		}

		/// <summary>
		/// 報酬リスト情報設置
		/// </summary>
		/// <param name="inputCells">リスト更新情報</param>
		private void SetRewardList(List<ListVirtualCellBase> inputCells)
		{
			// Binds the data, then sorts and initializes the area, in that order.
			_rewardListDragArea.SetVirtualCellList(inputCells);
			_rewardListDragArea.SortUpdate();
			_rewardListDragArea.SetInitialize();
		}

		#endregion
	}
}
