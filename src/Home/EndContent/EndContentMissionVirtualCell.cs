/*
 * List entry pairing a row index with its mission for a virtualized mission list.
 */
using System;
using TalsaRa;
using Network;

namespace Home.EndContent
{
	public class EndContentMissionVirtualCell : ListVirtualCellBase
	{
		public EndContentMissionInfo ecMission { get; private set; }

		public EndContentMissionVirtualCell(int i, EndContentMissionInfo ecMission)
		{
			Index = i;
			this.ecMission = ecMission;
		}
	}
}
