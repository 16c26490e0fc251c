/*
 * Draws one row of the tower reward list from a TowerRewardVirtualCell. Awake builds one thumbnail
 * controller per icon slot, so it must run before any UpdateCellView call. UpdateCellView sets the
 * header labels for either a result reward or a rank threshold. It then sorts the rewards by type
 * priority, fills the slots in rows of five, and sizes the row from the data's CellHeight.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;
using Network;
using Home.BattleSetting;

namespace Home.Tower
{
	/// <summary>
	/// 塔合戦用報酬リストのセル
	/// </summary>
	public class TowerRewardRealCell: ListRealCellBase, IBattleSettingRealCellBase
	{
		[SerializeField] private UIWidget					animationBase;
		[SerializeField] private UILabel					thresholdLabel;
		[SerializeField] private GameObject[]				icons;
		[SerializeField] private UILabel					rewardRankLabel;
		[SerializeField] private DalnomexLabelColor				_labelController;
				
		private List<DalnomexThumbnailController> thumbList;

		/// <summary>
		/// Reward type order handed to each RewardInfo.UpdatePriority; the sort below reads the
		/// priority values that this produces.
		/// </summary>
		private readonly List<GameEnum.RewardType> SORT_REWARD_LIST = new List<GameEnum.RewardType>
		{
			GameEnum.RewardType.QUARTZ,
			GameEnum.RewardType.DRESS,
			GameEnum.RewardType.ABILITY,
			GameEnum.RewardType.ITEM,
			GameEnum.RewardType.POINT,
		};

		public UIWidget animationBaseWidget
		{
			get{ return animationBase; }
		}

		public static TowerRewardRealCell Create(TowerRewardRealCell prefab)
		{
			return Instantiate(prefab);
		}

		protected void Awake()
		{
			thumbList = new List<DalnomexThumbnailController>();
			foreach (var icon in icons)
			{
				// Each slot gets its own thumbnail at the same index, so thumbList[i] always pairs
				// with icons[i] and both lists have the same length.
				var thumbnailController = DalnomexThumbnailController.Create(icon, DalnomexThumbnailController.ThumbSize.SIZE_M);
				thumbnailController.SetDepthWithRoot(5);
				thumbnailController.ActiveDetailWindow(true);

				thumbList.Add(thumbnailController);
			}
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			// Expects a TowerRewardVirtualCell; any other data type gives null here.
			var cellData = newCellData as TowerRewardVirtualCell;

			// A result reward shows its name in a separate rank label under a fixed title;
			// otherwise the name is inserted into the threshold text and the rank label is hidden.
			if (cellData.IsResultReward)
			{
				rewardRankLabel.gameObject.SetActive(true);
				rewardRankLabel.text  = cellData.Name;
				thresholdLabel.text   = Localize.Get("tower.floor.result_reward.title");
				_labelController.UpdateLabelFont(thresholdLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE2, true);
				_labelController.UpdateLabelFont(rewardRankLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE2, true);
			}
			else
			{
				rewardRankLabel.gameObject.SetActive(false);
				thresholdLabel.text   = Localize.Get("tower.floor.userrank", new object[] { cellData.Name });
				_labelController.UpdateLabelFont(thresholdLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM, true);
				_labelController.UpdateLabelFont(rewardRankLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM, true);
			}

			UpdateItemIcon(cellData.Rewards);

			animationBase.height = cellData.CellHeight;
		}

		private void UpdateItemIcon(List<RewardInfo> rewards)
		{
			// An empty list hides every icon and thumbnail, since this cell is reused.
			if (rewards.Count == 0)
			{
				for (int i = 0; i < icons.Length; i++)
				{
					icons[i].SetActive(false);
					thumbList[i].gameObject.SetActive(false);
				}
				return;
			}
			
			for (int io = 0; io < rewards.Count; io++)
			{
				// Stores each reward's priority together with its original index, which the sort
				// uses to break ties.
				rewards[io].UpdatePriority(SORT_REWARD_LIST, io);
			}
			
			// Sorts the caller's list in place, with higher priority first and original order kept
			// on ties; priorities 2,5,5 at positions 0,1,2 come out as positions 1,2,0.
			rewards.Sort((a, b) => {
				if (a.priority == b.priority) {
					return a.initPos >= b.initPos ? 1 : -1;
				}
				return a.priority >= b.priority ? -1 : 1;
			});

			// Rounds up to whole rows of five, matching the height TowerRewardVirtualCell
			// computes: 7 rewards show 10 slot frames, 3 of them empty.
			int iconList = Mathf.CeilToInt(rewards.Count / 5f) * 5;
			for (int i = 0; i < icons.Length; i++)
			{
				icons[i].SetActive(i < iconList);
				
				// Slots past the reward count keep their frame but hide the thumbnail; rewards
				// beyond icons.Length are not drawn.
				if (i >= rewards.Count)
				{
					thumbList[i].gameObject.SetActive(false);
				}
				else
				{
					thumbList[i].gameObject.SetActive(true);
					thumbList[i].UpdateReward(rewards[i]);
					thumbList[i].UpdateRewardExpand(rewards[i]);
				}
			}
		}
	}
}
