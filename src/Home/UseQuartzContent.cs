/*
 * Fills the body of a confirmation window for spending quartz or items, with a message, an
 * optional sub-message, before and after counts and an icon. Most Set methods load the right icon
 * and then hand off to _UseItemContent. They differ in the icon source, whether a sub-message is
 * passed and how the after count is colored. SetFreeGachaConfirm instead hides the consumption box
 * and the sub-message and moves the message's bottom edge. Nothing here re-enables the sub-message
 * label or resets colors, so each instance should be set up once.
 */
using TalsaRa;
using Network;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// アイテムを使用する確認ウィンドウのコンテント
	/// </summary>
	public class UseQuartzContent : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel _message;
		[SerializeField]
		private UILabel _subMessage;
		[SerializeField]
		private UISprite _consumptionBox;
		[SerializeField]
		private UILabel _before;
		[SerializeField]
		private UILabel _after;
		[SerializeField]
		private TextureAssetLoader _itemImageLoader;
		/// <summary>
		/// This is the only quartz variant that passes a sub-message through.
		/// </summary>
		public void SetContinueConfirm(string message, string subMessage, int before, int after)
		{
			_itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetQuartzIcon());
			_UseItemContent(message, subMessage, before, after);
		}
		public void SetFreeGachaConfirm(string message)
		{
			_consumptionBox.gameObject.SetActive(false);
			_message.text = message;
			// The message's bottom anchor offset is set to -86 while the consumption box is
			// hidden.
			_message.bottomAnchor.absolute = -86;
			_subMessage.enabled = false;
		}
		public void SetQuartzConfirm(string message, int before, int after)
		{
			_itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetQuartzIcon());
			_UseItemContent(message, null, before, after);
		}
		public void SetQuartzShort(string message, int before, int after)
		{
			_itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetQuartzIcon());
			_UseItemContent(message, null, before, after);
			// This must come after _UseItemContent, which first colors the after label orange;
			// here the orange is replaced with pink.
			DalnomexLabelColor.UpdateLabelColor(_after, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM);
		}
		public void SetMedalConfirm(string message, int before, int after, string itemId)
		{
			_itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(itemId));
			_UseItemContent(message, null, before, after);
		}
		public void SetTicketConfirm(string message, int before, int after, string itemId)
		{
			_itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(itemId));
			_UseItemContent(message, null, before, after);
		}
		public void SetKeyItemConfirm(string message, string subMessage, int before, int after, string itemId)
		{
			_itemImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(itemId));
			_UseItemContent(message, subMessage, before, after);
			// A negative after count, such as before 1 and after -2, turns both the sub-message
			// and the after label pink.
			if (after < 0)
			{
				DalnomexLabelColor.UpdateLabelColor(_subMessage, DalnomexLabelColor.ColorType.DANGER_PINK1);
				DalnomexLabelColor.UpdateLabelColor(_after, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM);
			}
		}
		private void _UseItemContent(string message, string subMessage, int before, int after)
		{
			_message.text = message;
			_before.text = before.ToString();
			_after.text = after.ToString();
			// Every item variant starts with an orange after label, and callers may recolor it
			// afterwards.
			DalnomexLabelColor.UpdateLabelColor(_after, DalnomexLabelColor.ColorType.STRONG_ORANGE_NUM);
			_subMessage.text = subMessage;
			// A null or empty sub-message disables the label, and it stays disabled on later
			// calls.
			if (string.IsNullOrEmpty(subMessage))
			{
				_subMessage.enabled = false;
			}
		}
	}
}
