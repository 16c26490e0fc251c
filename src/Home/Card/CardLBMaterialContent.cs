/*
 * Shows a limit break material: its name, description, a thumbnail with held and needed
 * quantities, and a button that calls back into the owning window to switch displays. Create
 * stores the window reference that SetContent later binds to the button.
 */
using UnityEngine;
using Network;
using TalsaRa;

namespace Home.Card
{
	public class CardLBMaterialContent : MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel itemName;
		[SerializeField]
		private UILabel itemDescription;
		[SerializeField]
		private GameObject thumbParent;
		[SerializeField]
		private DalnomexButtonBase gotoButton;

		/// <summary>
		/// Set only by Create; SetContent needs it to bind the goto button.
		/// </summary>
		CardLBMaterialWindow window;
		
		public static CardLBMaterialContent Create(CardLBMaterialWindow window,GameObject parent)
		{
			var content = Instantiate(Resources.Load<CardLBMaterialContent>("Prefabs/Window/Card/CardLBMaterialContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			content.window = window;
			return content;
		}

		public void SetContent(ItemInfo item,int needQuantity,int userQuantity)
		{
			itemName.text = item.name;
			itemDescription.text = item.description;
			DalnomexThumbnailController thumb = DalnomexThumbnailController.Create(thumbParent,DalnomexThumbnailController.ThumbSize.SIZE_M);
			// The thumbnail's value text is built from the held quantity and the needed quantity.
			thumb.UpdateItem(item,new ItemExtendThumbController.ExtendItemParam(ItemExtendThumbController.ItemExtendType.VALUE,userQuantity.ToString(),needQuantity.ToString()));
			// The quantity text turns to the danger colour when fewer are held than needed, for
			// example 2 of 5. Equal counts stay normal.
			thumb.UpdateItemExpandLabel(userQuantity < needQuantity ? DalnomexLabelColor.ColorType.DANGER_PINK1_NUM : DalnomexLabelColor.ColorType.NORMAL_WHITE2_NUM);
			gotoButton.onClick = window.OnClickChangeDisplay;
		}
	}
}
