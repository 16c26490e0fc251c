/*
 * Data behind one tower ranking row: the rank entry, its list index, a fixed 580 by 110 size, and
 * whether the entry is the logged-in user, decided once at construction by comparing user ids.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Tower
{
	/// <summary>
	/// タワーランキングで使用されるVirtual Cell
	/// </summary>
	public class TowerRankingVirtualCell : ListVirtualCellBase
	{
		private readonly Vector2 FLOOR_CELL_SIZE = new Vector2(580f, 110f);

		/// <summary>タワーランキング情報</summary>
		public TowerRankInfo rankInfo { get; private set; }
      
		/// <summary>自分自身であるか</summary>
		public bool isSelf { get; private set; }

		public TowerRankingVirtualCell(int idx, TowerRankInfo rank)
		{
			this.Index = idx;
			this.rankInfo = rank;
			this.isSelf = (DalnomexDataManager.GetUser().userId == rankInfo.userId);
		}

		public override Vector2 CellSize { get { return FLOOR_CELL_SIZE; } }

	}
}
