/*
 * Loads the enhance confirmation body from a prefab, attaches it under the parent on the parent's
 * layer, and fills it with a count message and an optional skill up label.
 */
using UnityEngine;
using Network;
using TalsaRa;

namespace Home.Card
{
	public class CardEnhanceContent : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel label;
		[SerializeField]
		private UILabel skillUpLabel;

		public static CardEnhanceContent Create(GameObject parent)
		{
			var content = Instantiate(Resources.Load<CardEnhanceContent>("Prefabs/Window/Card/CardEnhanceContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}

		public void SetContent(CardEnhanceDisplay.EnhanceType type , int num, bool isSkillUp)
		{
			// Any type other than MEMBER uses the item message.
			if(type == CardEnhanceDisplay.EnhanceType.MEMBER)
			{
				label.text = Localize.Get("home.card_enhance.confirm_message",num);
			}
			else 
			{
				label.text = Localize.Get("home.card_popup.confirm_item_message",num);
			}
			// The skill up label is shown only when the enhance raises a skill.
			skillUpLabel.enabled = isSkillUp;
		}
	}
}
