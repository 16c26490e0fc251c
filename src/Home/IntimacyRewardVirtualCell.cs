/*
 * Holds the data and precomputed size for one intimacy reward row before a real cell displays it.
 */
namespace Home
{
	using TalsaRa;
	using UnityEngine;
	using Network;

	public class IntimacyRewardVirtualCell : RewardListVirtualCell
	{
		public IntimacyRewardInfo intimacyReward { get; protected set; }
		public bool hasObtainedItems { get; protected set; }

		public IntimacyRewardVirtualCell()
		{
		}
		
		public IntimacyRewardVirtualCell(int idx, IntimacyRewardInfo rewardInfo, bool hasObtainedItems = true)
		{
			this.Index = idx;
			this.intimacyReward = rewardInfo;
			this.hasObtainedItems = hasObtainedItems;
			// Size grows by 70 per reward: two rewards give 66 + 140 = 206, then 217 with the
			// extra 11.
			var totalHeight = 66 + 70 * rewardInfo.rewards.Count;

			_cellSize = new Vector2(480f, totalHeight + 11);	//b_midashiの下のラインぶん - 2
		}
	}
}
