/*
 * Builds one group box of prize rows and sizes the box to fit them. A group with a round number
 * gets a special title header, which starts the rows lower. Each row is anchored at the running
 * BoxHeight, and BoxHeight then grows by the row height. The final BoxHeight sets the sprite
 * height and is read by the parent list for layout.
 */
using TalsaRa;
using UnityEngine;

namespace Home.Gacha
{
	public class PrizeGroupCell : MonoBehaviourExtend
	{
		private const int ITEM_START_POS_Y = 14;
		private const int ITEM_SP_START_POS_Y = 60;
		private const int ITEM_BOTTOM_MARGIN = 14;

		[SerializeField] UISprite _base;
		[SerializeField] UIWidget _specialTitleBox;
		[SerializeField] UILabel _title;
		[SerializeField] PrizeCell _prizePrefab;

		public int BoxHeight { get; private set; }

		public void SetPrizeGroupInfo(System.Collections.Generic.List<Network.BoxgachaPrizeInfo> prizes, int index = 0)
		{
			BoxHeight = ITEM_START_POS_Y;

			// For example, a special group with 2 prizes is 60 + 2 × 90 + 14 = 254 pixels tall. A
			// regular group with 3 prizes is 14 + 270 + 14 = 298 pixels tall.
			if (index > 0)
			{
				BoxHeight = ITEM_SP_START_POS_Y;
				_specialTitleBox.gameObject.SetActive(true);
				_title.text = Localize.Get("gacha_box.reward_list_popup.special.title", index);
			}
			else
			{
				BoxHeight = ITEM_START_POS_Y;
				_specialTitleBox.gameObject.SetActive(false);
			}

			var isFirst = true;
			foreach (var prize in prizes)
			{
				var cell = Instantiate(_prizePrefab);
				cell.SetPrizeParam(prize, isFirst);
				cell.MoveParentWithLocalTransform(gameObject);
				cell.SetLayer(gameObject.layer);
				cell.SetVerticalAnchor(transform, BoxHeight);

				BoxHeight += PrizeCell.ITEM_CELL_HEIGHT;
				isFirst = false;
			}
			BoxHeight += ITEM_BOTTOM_MARGIN;
			_base.height = BoxHeight;
		}

		/// <summary>
		/// Must run after SetPrizeGroupInfo, because the bottom anchor uses the BoxHeight computed
		/// there.
		/// </summary>
		public void SetVerticalAnchor(Transform trans, int pos)
		{
			var top = (float)pos * -1;
			_base.topAnchor.Set(trans, 1, top);
			_base.bottomAnchor.Set(trans, 1, top - BoxHeight);
		}
	}
}
