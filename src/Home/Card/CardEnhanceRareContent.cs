/*
 * Body of the rare card enhance confirmation. It shows a message with the total card count and
 * thumbnails of only the cards with rarity 3 or more, in one or two rows. A check box must be
 * ticked before the OK button is enabled; that button is passed in with SetOKButton. status starts
 * false, and while it is false the OK button has its collider off and is drawn at 0.3 alpha.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;
using System;
using TalsaRa;

namespace Home.Card
{
	public class CardEnhanceRareContent : MonoBehaviourExtend
	{
		[SerializeField]
		private DalnomexButtonBase checkButton;
		[SerializeField]
		private UISprite checkSprite;
		[SerializeField]
		private UILabel checkLabel;
		[SerializeField]
		private UISprite checkIcon;
		[SerializeField]
		private UILabel message;
		[SerializeField]
		private UIWidget cardHolder;
		[SerializeField]
		private UILabel skillupLabel;

		private DalnomexButtonBase okButton;

		/// <summary>
		/// True while the confirmation check box is ticked.
		/// </summary>
		public bool status{get;private set;}
		
		/// <summary>
		/// X offsets for a row of 1 to 5 thumbnails. A row is picked by card count minus one,
		/// capped at 4.
		/// </summary>
		readonly List<List<float>> CARD_POS = new List<List<float>>() {
			new List<float>(){0},
			new List<float>(){-55, 55},
			new List<float>(){-100, 0, 100},
			new List<float>(){-150, -50, 50, 150},
			new List<float>(){-180, -90, 0, 90, 180}
		};
		
		public static CardEnhanceRareContent Create(GameObject parent)
		{
			var content = Instantiate(Resources.Load<CardEnhanceRareContent>("Prefabs/Window/Card/CardEnhanceRareContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}

		public CardEnhanceRareContent SetCards(List<UserCardInfo> cards,bool isSkillup)
		{
			message.text = Localize.Get("home.card_enhance.confirm_rare_message",cards.Count);
			List<UserCardInfo> userCards = new List<UserCardInfo>();
			foreach(var c in cards)
			{
				if(c.masterCard.rarity >= 3)
				{
					userCards.Add(c);
				}
			}

			// More than five rare cards need a second row, so the holder grows from 124 to 214
			// high.
			if(userCards.Count > 5)
			{
				cardHolder.height = 214;
			}
			else 
			{
				cardHolder.height = 124;
			}
			bool double_row = userCards.Count > 5;
			int max_col_index = userCards.Count - 1;
			// With 7 rare cards, col_index is 4. Cards 1 to 5 sit at -180 to 180 with y 50, and
			// cards 6 and 7 use row_index 0 and 1, so they sit at -180 and -90 with y -50.
			int col_index = max_col_index < 5 ? max_col_index : 4;
			for(int i = 0; i < userCards.Count; i ++)
			{
				int row_index = i < 5 ? i : i - 5;
				var userCard = userCards[i];
				DalnomexThumbnailController card = DalnomexThumbnailController.Create(cardHolder.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_M);
				card.SetSize(81);
				card.UpdateCard(userCard.masterCard);
				card.transform.localPosition = new Vector3(CARD_POS[col_index][row_index], double_row ? i<5 ?
					50f : -50f : 0f, 0);
			}

			skillupLabel.enabled = isSkillup;
			// Draws the current status, which also dims the OK button if it is already set.
			UpdateStatus();
			checkButton.onClick = ChangeStatus;
			return this;
		}

		private void ChangeStatus()
		{
			status = !status;
			UpdateStatus();
		}

		private void UpdateStatus()
		{
			checkSprite.enabled = status;
			checkIcon.spriteName = !status ? "check_inactive" : "check_active";
			if(status)
			{
				checkLabel.color = new Color32(45,160,201,255);
			}
			else 
			{
				checkLabel.color = new Color32(135,154,161,255);
			}
			SetButtonStatus(status);
		}

		public void SetOKButton(DalnomexButtonBase button)
		{
			okButton = button;
			SetButtonStatus(false);
		}

		public void SetButtonStatus(bool enable)
		{
			// The OK button may be set after SetCards, so a status update with no button yet only
			// changes the visuals.
			if(okButton == null) return;
			okButton.enabledCollider = enable;
			okButton.widget.alpha = enable ? 1f : 0.3f;
		}
	}
}
