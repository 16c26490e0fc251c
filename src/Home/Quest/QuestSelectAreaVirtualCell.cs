/*
 * One list entry for a quest area, with a fixed 576 by 146 size. The user's progress for that area
 * is looked up once, when the entry is built.
 */
using UnityEngine;
using TalsaRa;
using Network;



namespace Home.Quest
{
	public class QuestSelectAreaVirtualCell : ListVirtualCellBase
	{
		private readonly Vector2 CELL_SIZE = new Vector2(576, 146);
		public AreaInfo area { get; private set;}
		public UserAreaInfo userArea { get; private set;}

		public QuestSelectAreaVirtualCell(int i, AreaInfo area)
		{
			this.Index = i;
			this.area = area;
			// Read once at construction; later progress shows only after the list is rebuilt.
			this.userArea = DalnomexDataManager.GetUser().GetUserArea(area.areaId);
		}

		public override Vector2 CellSize
		{
			get{ return CELL_SIZE; }
		}
    }
}
