/*
 * Real cell in the reward list pool. When the list binds a virtual cell to it, it replaces its
 * item with one built from the first reward info and sets its background height to fit.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

namespace Home
{
	public class RewardListRealCell : ListRealCellBase
	{
		[SerializeField]
		protected UISprite _base;

		[SerializeField]
		protected IntimacyRewardItem _itemCell;

		/// <summary>
		/// Items made by the last update. They are destroyed on each update so a reused cell never
		/// shows the previous reward.
		/// </summary>
		protected List<IntimacyRewardItem> items = new List<IntimacyRewardItem>();

		public static RewardListRealCell Create(RewardListRealCell prefab)
		{
			return Instantiate(prefab);
		}

		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			// Data that is not a RewardListVirtualCell leaves the cell unchanged.
			RewardListVirtualCell virtualCell = newCellData as RewardListVirtualCell;
			if (virtualCell == null)
			{
				return;
			}

			//item削除処理
			for (var i = 0; i < items.Count; i++)
			{
				DestroyImmediate(items[i].gameObject);
				items[i] = null;
			}
			items.Clear();

			int newCellHeight = RewardListVirtualCell.ITEM_POS_Y;
			var item = _CreateCell();
			// Only the first entry from GetRewardInfoList is shown, so that list must have at
			// least one entry.
			item.SetupCellParam(Network.RewardHelper.GetRewardInfoList(virtualCell.reward)[0]);
			item.SetVerticalAnchor(transform, newCellHeight);
			items.Add(item);

			// Item height is 70, so the background becomes 8 + 70 + 8 = 86, the same as the row
			// height used in RewardListVirtualCell.
			newCellHeight += 70;

			//余白
			newCellHeight += RewardListVirtualCell.ITEM_BOTTOM_MARGIN;
			_base.height = newCellHeight;
		}

		protected IntimacyRewardItem _CreateCell()
		{
			var cell = Instantiate(_itemCell);
			cell.MoveParentWithLocalTransform(gameObject);
			cell.SetLayer(gameObject.layer);
			return cell;
		}
	}
}
