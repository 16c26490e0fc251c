/*
 * Shows the unlock cost for one locked end content: the first required item, how many the user
 * holds, and how many would remain after paying.
 */
using UnityEngine;
using TalsaRa;
using Dalnomex;
using Network;

namespace Home.EndContent
{
	public class EndContentCharacterOpenPopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject container;

		[SerializeField]
		private UILabel consumptionName;

		[SerializeField]
		private UILabel beforeLabel;

		[SerializeField]
		private UILabel afterLabel;

		[SerializeField]
		private TextureAssetLoader iconTexture;

		[SerializeField]
		private DalnomexButtonBase openButton;

		public void Enable(EndContentTopDetailInfo topInfo)
		{
			container.SetActive(true);

			var ecInfo = topInfo.ec;
			var requiredConsumptionItem = ecInfo.consumptions.item[0];
			var item = DalnomexDataManager.GetMaster().GetItemInfo(requiredConsumptionItem.item_id);
			var userItem = DalnomexDataManager.GetUser().GetUserItem(requiredConsumptionItem.item_id);

			consumptionName.text = item.name;

			// A user with no record of the item counts as holding zero.
			int quantity = 0;

			if (userItem != null)
			{
				quantity = userItem.quantity;
			}

			beforeLabel.text = quantity.ToString();
			// The remainder can go negative: holding 3 with 5 required shows 3 and -2, and the
			// after label turns to the danger color because 3 is below 5.
			afterLabel.text = (quantity - requiredConsumptionItem.quantity).ToString();
			DalnomexLabelColor.UpdateLabelColor(afterLabel, quantity < requiredConsumptionItem.quantity ? DalnomexLabelColor.ColorType.DANGER_PINK1_NUM : DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM);

			iconTexture.LoadAsset(string.Format("{0}_{1}", "img_item", requiredConsumptionItem.item_id));
			EnableOpenButton(true);
		}

		public void Disable()
		{
			container.SetActive(false);
		}

		private void EnableOpenButton(bool enable)
		{
			openButton.enabledCollider = enable;
			// A disabled button stays visible at 30 percent alpha but loses its collider.
			openButton.widget.alpha = (enable ? 1.0f : 0.3f);
		}
	}
}
