/*
 * Virtual list entry for the home menu that holds only its list index and a fixed cell size given
 * at construction.
 */
using UnityEngine;

using TalsaRa;

namespace Home
{
	public class HomeMenuVirtualCell : ListVirtualCellBase
	{
		//===================================
		// public
		//===================================
		public HomeMenuVirtualCell(int index, Vector2 cellSize)
		{
			Index = index;
			_cellSeize = cellSize;
		}
		public override Vector2 CellSize { get { return _cellSeize; } }


		Vector2 _cellSeize;
	}
}
