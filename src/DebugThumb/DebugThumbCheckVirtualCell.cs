/*
 * Pairs a list index with the DebugThumbInfo that DebugThumbCheckRealCell reads when it draws the
 * entry.
 */
using TalsaRa;

namespace DebugThumb
{
	public class DebugThumbCheckVirtualCell : TalsaRa.ListVirtualCellBase
	{
		public DebugThumbInfo DebugThumbInfo
		{
			get;
			private set;
		}

		public DebugThumbCheckVirtualCell(int i, DebugThumbInfo debugThumbInfo)
		{
			this.Index			= i;
			this.DebugThumbInfo = debugThumbInfo;
		}
	}
}
