/*
 * Shows one intimacy-level reward tier as a box of stacked item rows: the player's current
 * intimacy with the character decides whether the tier is dimmed as obtained or locked, one item
 * cell is instantiated per reward, and the box height grows with the rows. SetVerticalAnchor then
 * places the box in its parent, and subclasses reuse the constants and _CreateCell.
 */
using System;
using TalsaRa;
using UnityEngine;

namespace Home
{
	//表示部分
	public class IntimacyRewardCell : MonoBehaviourExtend
	{
		/// <summary>
		/// Heights are in pixels: rows start 58 down, each adds 70 and 8 follows the last, so three
		/// rewards give 58 + 210 + 8 = 276.
		/// </summary>
		protected const int ITEM_START_POS_Y = 58;
		protected const int ITEM_BOTTOM_MARGIN = 8;
		protected const float ITEM_OBTAINED_ALPHA = 0.5f;
		[SerializeField]
		protected UISprite _base;
		[SerializeField]
		protected UILabel _level;
		[SerializeField]
		protected IntimacyRewardItem _itemCell;
		[SerializeField]
		protected UISprite _iconObtained;
		[SerializeField]
		protected ListCellLockedScreen _lockedScreenBase; // ロック表示

		/// <summary>
		/// Used as the running row offset while filling, then as the final box height read by
		/// SetVerticalAnchor.
		/// </summary>
		public int BoxHeight { get;protected set; }

		public void SetIntimacyRewardItem(Network.IntimacyRewardInfo rInfo, bool hasObtainedItems = true)
		{
			BoxHeight = ITEM_START_POS_Y;

			var alpha = 1.0f;

			int currentIntimacyLevel = DalnomexDataManager.GetUser().GetUserCharacter(rInfo.characterId).intimacy.level;
			if (hasObtainedItems && currentIntimacyLevel >= rInfo.intimacyLevel)
			{
				alpha = ITEM_OBTAINED_ALPHA;
				_iconObtained.gameObject.SetActive(true);
			}
			else
			{
				_iconObtained.gameObject.SetActive(false);
			}

			if (!hasObtainedItems && currentIntimacyLevel < rInfo.intimacyLevel)
			{
				_lockedScreenBase.Enable(string.Format(Localize.Get("storymap.mainlist.condition"), rInfo.intimacyLevel));
			}
			else
			{
				_lockedScreenBase.Disable();
			}

			//アイテム表示
			_level.text = Localize.Get("storymap.intimacy_level", rInfo.intimacyLevel);
			_level.alpha = alpha;
			foreach (var rewardInfo in rInfo.rewards)
			{
				var cell = _CreateCell();
				cell.SetupCellParam(rewardInfo);
				cell.SetAlpha(alpha);
				cell.SetVerticalAnchor(transform, BoxHeight);
				BoxHeight += 70;
			}

			BoxHeight += ITEM_BOTTOM_MARGIN;
			_base.height = BoxHeight;
		}

		protected IntimacyRewardItem _CreateCell()
		{
			var cell = UnityEngine.Object.Instantiate(_itemCell);
			cell.MoveParentWithLocalTransform(gameObject);
			cell.SetLayer(gameObject.layer);
			return cell;
		}

		/// <summary>
		/// Example: pos 100 with BoxHeight 206 anchors the top 100 and the bottom 306 below the top
		/// edge of trans.
		/// </summary>
		public void SetVerticalAnchor(Transform trans, int pos)
		{
			float diff = (float)pos * (-1f);
			_base.topAnchor.Set(trans, 1f, diff);
			_base.bottomAnchor.Set(trans, 1f, diff - BoxHeight);
		}
	}


}
