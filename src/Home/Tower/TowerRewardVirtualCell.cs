/*
 * Holds the data for one tower reward row: it converts the server reward info into a RewardInfo
 * list and precomputes the row size from the number of five-icon rows needed, which the real cell
 * reads through CellSize and CellHeight.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Network;

namespace Home.Tower
{
	/// <summary>
	/// 塔合戦用のリスト用データクラス
	/// </summary>
	public class TowerRewardVirtualCell: TalsaRa.ListVirtualCellBase
	{
		const int 	REWARD_CELL_WIDTH	    = 580;
		const int	REWARD_CELL_BASE_HEIGHT	= 87;
		const int	REWARD_CELL_ADD_HEIGHT	= 105;
		
		Vector2	_cellSize;

		public TowerRewardVirtualCell(int idx, TowerRankRewardInfo reward, bool isResult = false)
		{
			this.Index         = idx;
			Rewards            = RewardHelper.GetRewardInfoList(reward.rewards);
			Name               = reward.name;
			IsResultReward     = isResult;

			int rewardIconHeight     = REWARD_CELL_BASE_HEIGHT;
			if (Rewards.Count > 0)
			{
				// One added height step per started row of five: 7 rewards give 87 + 2 × 105 =
				// 297; no rewards stay at 87.
				rewardIconHeight += Mathf.CeilToInt(Rewards.Count / 5f) * REWARD_CELL_ADD_HEIGHT;
			}
			
			_cellSize = new Vector2(REWARD_CELL_WIDTH, rewardIconHeight);
		}
			
		public override Vector2 CellSize
		{
			get{ return _cellSize; }
		}

		public int CellHeight
		{
			// The real cell uses this as its widget height, 17 less than the list slot: 297
			// becomes 280.
			get { return Mathf.CeilToInt(_cellSize.y - 17f); }
		}

		public List<RewardInfo> Rewards { get; private set; }

		public bool IsResultReward { get; private set; }
		
		public string Name { get; private set; }
	}
}
