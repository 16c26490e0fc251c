/*
 * List cell created through Initialize, which stores the click handler; Start routes the normal
 * sub-view's button to OnClickButton, which forwards the current mission and its thumbnail
 * transform.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Mission
{
	public partial class MissionRealCell : ListRealCellBase
	{
		[SerializeField] MissionCellCommon cellCommon;
		[SerializeField] MissionCellComplete cellNormal;
		[SerializeField] UIWidget container;
		[SerializeField] UIWidget _alphaWidget;

		System.Action<Network.MissionListDetailInfo, Transform> callback = null;

		public UIWidget cellBaseWidget {
			get { return this.container; }
		}

		MissionVirtualCell _virtualCell = null;

		/// <summary>
		/// Dimmed opacity for missions already received.
		/// </summary>
		readonly float NORMAL_COMPLETE_ALPHA = 0.6f;
		readonly float NORMAL_CURRENT_ALPHA = 1.0f;

		void Start()
		{
			this.cellNormal.callback = this.OnClickButton;
		}

		public void OnClickButton()
		{
			if (this.callback != null)
			{
				// Reads the mission set by the latest UpdateCellView, so a click reports whichever
				// entry the cell currently shows.
				this.callback(this._virtualCell.missionDetailInfo, this.cellNormal.thumbTransform);
			}
		}

		public static MissionRealCell Initialize (MissionRealCell prefab , System.Action<Network.MissionListDetailInfo, Transform> callback)
		{
			var newCell = GameObject.Instantiate<MissionRealCell>(prefab);

			newCell.callback = callback;

			return newCell;
		}
	}
}
