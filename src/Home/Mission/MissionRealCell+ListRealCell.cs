/*
 * Refreshes a reused list cell for a new mission entry: both sub-views redraw from its detail
 * info, and received missions are dimmed.
 */
using UnityEngine;
using GameEnum;
using TalsaRa;

namespace Home.Mission
{
	public partial class MissionRealCell
	{
		protected override void UpdateCellView (ListVirtualCellBase newCellData)
		{
			this._virtualCell = newCellData as Home.Mission.MissionVirtualCell;
			Network.MissionListDetailInfo info = this._virtualCell.missionDetailInfo;

			this.cellCommon.UpdateCellView(this._virtualCell.missionDetailInfo);
			this.cellNormal.UpdateCellView(this._virtualCell.missionDetailInfo);

			// Received missions show at 0.6 alpha; every other status gets full 1.0 opacity.
			if(info.status == MissionStatus.received)
			{
	            this._alphaWidget.alpha = this.NORMAL_COMPLETE_ALPHA;
			}
			else
			{
	            this._alphaWidget.alpha = this.NORMAL_CURRENT_ALPHA;
			}
		}
	}
}
