/*
 * Shows one debug thumbnail entry in a list. Awake builds a large thumbnail controller with its
 * background on, once per cell. UpdateCellView then takes the reward and ID from the paired
 * DebugThumbCheckVirtualCell and draws the thumbnail, the reward name and the ID.
 */
using TalsaRa;
using UnityEngine;

namespace DebugThumb
{
	public class DebugThumbCheckRealCell : TalsaRa.ListRealCellBase
	{
		[SerializeField]
		UIWidget _thumbWiget;
		[SerializeField]
		UILabel _thumbNameLbl;
		[SerializeField]
		UILabel _thumbIDLbl;

		DalnomexThumbnailController _thumbController;


		void Awake()
		{
			_thumbController = DalnomexThumbnailController.Create(_thumbWiget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
			_thumbController.ActiveBackground(true);
		}

		protected override void UpdateCellView (TalsaRa.ListVirtualCellBase updateCell)
		{
			// The "as" cast gives null for any other virtual cell type, so this view expects a
			// DebugThumbCheckVirtualCell every time.
			var sampleVirtualCell = updateCell as DebugThumbCheckVirtualCell;

			_thumbController.UpdateReward(sampleVirtualCell.DebugThumbInfo.Reward);
			_thumbNameLbl.text = Network.RewardHelper.FindRewardNameByFirst(sampleVirtualCell.DebugThumbInfo.Reward.normal);
			_thumbIDLbl.text = sampleVirtualCell.DebugThumbInfo.ID;
		}
	}

}
