/*
 * Fills one prize row with its thumbnail, name and remaining-over-total count. It also anchors the
 * row at a fixed 90-pixel height inside its group.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Gacha
{
	public class PrizeCell : MonoBehaviourExtend
	{
		public const int ITEM_CELL_HEIGHT = 90;

		[SerializeField] private UIWidget	_widget;
		[SerializeField] private UISprite	_border;
		[SerializeField] private UIWidget	_thumbContainer;
		[SerializeField] private UISprite	_iconCleared;

		[SerializeField] private UILabel	_itemName;
		[SerializeField] private UILabel	_progress;

		DalnomexThumbnailController _thumb;

		public void SetPrizeParam(Network.BoxgachaPrizeInfo prize, bool isFirst)
		{
			// Only the first row in a group hides its border.
			_border.gameObject.SetActive(!isFirst);
			// The cleared icon shows when no copies of this prize remain.
			_iconCleared.gameObject.SetActive((prize.remaining == 0));

			_progress.text = Localize.Get("gacha_box.total_reward.value", prize.remaining, prize.quantity);

			// The thumbnail is created once and reused on later calls; it is drawn two depth steps
			// above its container.
			if (_thumb == null)
			{
				_thumb = DalnomexThumbnailController.Create(_thumbContainer.gameObject, 60);
				_thumb.SetDepth(_thumbContainer.depth + 2);
			}
			_thumb.UpdateReward(prize.reward);
			_thumb.UpdateRewardExpand(prize.reward);

			// A null reward leaves the name blank.
			_itemName.text = prize.reward != null ? prize.reward.detailInfo.name : string.Empty;
		}

		public void SetVerticalAnchor(Transform trans, int pos)
		{
			var top = (float)pos * -1;
			_widget.topAnchor.Set(trans, 1, top);
			_widget.bottomAnchor.Set(trans, 1, top - ITEM_CELL_HEIGHT);
		}
	}
}
