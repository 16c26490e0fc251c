/*
 * Holds one supporter row's list index, supporter and area id, with a fixed 570 by 150 size for
 * the list layout.
 */
using UnityEngine;

namespace Home.BattleSetting
{
	public class BattleSupporterVirtualCell : TalsaRa.ListVirtualCellBase
	{
		private readonly Vector2 CELL_SIZE = new Vector2( 570, 150 );
		public string areaId{ get; private set; }


		public BattleSupporterVirtualCell( int i, Network.SupporterInfo suppoter, string areaId )
		{
			Index = i;
			this.suppoter = suppoter;
			this.areaId = areaId;
		}

		public override Vector2 CellSize { get { return CELL_SIZE; } }
		public Network.SupporterInfo suppoter{ get; private set; }
	}
}
