/*
 * Fills the body of the end-content unlock confirmation. It shows the reward thumbnail and name,
 * plus one consumption item with the player's count before and after paying. When the player holds
 * fewer than required, the confirm message is hidden and a button appears instead. That button's
 * click is forwarded through displayChangeAction, which the owning window assigns after
 * SetContent.
 */
using UnityEngine;
using System;
using TalsaRa;

namespace Home
{
	public class EndContentTopUnlockConfirmContent : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField] private UIWidget thumbanilBase;
		[SerializeField] private UILabel rewardName;
		[SerializeField] private UILabel consumptionName;
		[SerializeField] private UILabel beforeLabel;
		[SerializeField] private UILabel afterLabel;
		[SerializeField] private TextureAssetLoader iconTexture;
		[SerializeField] private UILabel enableLabel;
		[SerializeField] private DalnomexButtonBase disableButton;
		
		public Action displayChangeAction;
		
		public static EndContentTopUnlockConfirmContent Create(GameObject parent)
		{
			// The prefab is instantiated, moved under parent keeping its local transform, and
			// given the parent's layer.
			var resource = Resources.Load<EndContentTopUnlockConfirmContent>("Prefabs/Window/EndContent/EndContentTopUnlockConfirmContent");
			var obj = UnityEngine.Object.Instantiate(resource);
			obj.MoveParentWithLocalTransform(parent);
			obj.SetLayer(parent.layer);

			return obj;
		}

		public void SetContent(Network.EndContentInfo ec, System.Action longPress)
		{
			var thumbnail = DalnomexThumbnailController.Create(thumbanilBase.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
			thumbnail.SetDepthWithRoot(3);
			thumbnail.ActiveDetailWindow(true);
			thumbnail.UpdateReward(ec.rewards);
			// A long press on the reward thumbnail runs the caller's action.
			thumbnail.button.onLongPress = longPress;
			
			rewardName.text = Network.RewardHelper.FindRewardNameByFirst(ec.rewards.normal);
			
			// Only the first consumption item is shown and checked.
			var consumptionItem = ec.consumptions.item[0];
			var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo(consumptionItem.item_id);
			var userItemInfo = DalnomexDataManager.GetUser().GetUserItem(consumptionItem.item_id);

			consumptionName.text = itemInfo.name;
			// A player with no entry for the item counts as holding zero.
			int before = 0;
			if (userItemInfo != null)
			{
				before = userItemInfo.quantity;
			}
			beforeLabel.text = before.ToString();
			// The after value can go negative: holding 3 against a cost of 5 shows 3 and -2.
			afterLabel.text = (before - consumptionItem.quantity).ToString();

			iconTexture.LoadAsset("img_item_" + consumptionItem.item_id);

			// Holding exactly the cost, such as 5 of 5, still counts as enough and shows 0 in the
			// normal colour.
			if (before >= consumptionItem.quantity)
			{
				enableLabel.enabled = true;
				enableLabel.text = Localize.Get("ec.top.popup.unlock_confirm.message");
				disableButton.gameObject.SetActive(false);
				
				DalnomexLabelColor.UpdateLabelColor(afterLabel, DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM);
			}
			else
			{
				// Not enough: the message is hidden, the button is shown, and the after value gets
				// the danger colour.
				enableLabel.enabled = false;
				disableButton.gameObject.SetActive(true);
				disableButton.onClick = OnClickDisplayChangeButton;

				DalnomexLabelColor.UpdateLabelColor(afterLabel, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM);
			}
		}

		private void OnClickDisplayChangeButton()
		{
			if (displayChangeAction != null)
			{
				displayChangeAction();
			}
		}
	}
}
