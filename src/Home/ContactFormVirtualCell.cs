/*
 * Virtual list entry with an index and a cell size; UpdateCellSize changes the size that CellSize
 * later reports.
 */
using TalsaRa;

using UnityEngine;

namespace Home
{
	public class ContactFormVirtualCell : ListVirtualCellBase
	{
		private Vector2 _cellSeize;

		public ContactFormVirtualCell(int index, Vector2 cellSize)
		{
			Index = index;
			this._cellSeize = cellSize;
		}

		public override Vector2 CellSize
		{
			get
			{
				return this._cellSeize;
			}
		}

		public void UpdateCellSize(Vector2 cellSize)
		{
			this._cellSeize = cellSize;
		}
	}
}
