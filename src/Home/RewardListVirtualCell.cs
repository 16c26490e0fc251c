/*
 * Virtual cell in the reward list. It holds a reward and its index, and gives the list a fixed
 * size for laying cells out.
 */
using UnityEngine;
using TalsaRa;
using Dalnomex.Api;

namespace Home
{
	public class RewardListVirtualCell : ListVirtualCellBase
	{
		public const int ITEM_POS_Y = 8;
		public const int ITEM_START_POS_Y = 58;
		public const int ITEM_BOTTOM_MARGIN = 8;

		protected const int CONTENT_WIDTH = 480;
		protected const int CELL_MARGIN = 11;
		protected Vector2 _cellSize;

		//===============================================================
		// Public methods.
		//===============================================================
		public RewardListVirtualCell()
		{
		}

		public RewardListVirtualCell(int idx, RewardDto rewardInfo)
		{
			Index = idx;
			reward = rewardInfo;

			var cellHeight = 86;

			// Every cell is 480 wide and 86 + 11 = 97 tall. The 11 is the space between rows.
			_cellSize = new Vector2(CONTENT_WIDTH, cellHeight + CELL_MARGIN);
		}

		public override Vector2 CellSize
		{
			get
			{
				return _cellSize;
			}
		}

		public RewardDto reward
		{
			get;
			protected set;
		}
	}
}
