/*
 * Data behind one tower winner row: the winner entry, its list index and the same fixed 580 by 110
 * cell size as the ranking rows.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Tower
{
	/// <summary>
	/// 決着優勝者一覧で使用されるVirtual Cell
	/// </summary>
	public class TowerWinnerVirtualCell : ListVirtualCellBase
	{
		private readonly Vector2 FLOOR_CELL_SIZE = new Vector2(580f, 110f);

		/// <summary>タワー優勝者</summary>
		public TowerWinnerInfo winner { get; private set; }

		public TowerWinnerVirtualCell(int idx, TowerWinnerInfo winner)
		{
			this.Index = idx;
			this.winner = winner;
		}

		public override Vector2 CellSize { get { return FLOOR_CELL_SIZE; } }
	}
}
