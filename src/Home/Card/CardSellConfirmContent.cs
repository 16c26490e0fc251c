/*
 * Sell confirmation body. It shows a message with the card count and the price with a currency
 * label chosen by isPoint. Thumbnails of cards with rarity 3 or more use the same one or two row
 * layout as the rare enhance confirmation, and a check box gates the OK button passed in with
 * SetOKButton. status starts false, so the OK button starts disabled.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;
using TalsaRa;

namespace Home.Card
{
	public class CardSellConfirmContent : MonoBehaviourExtend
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

		private DalnomexButtonBase okButton;

		/// <summary>
		/// True while the confirmation check box is ticked.
		/// </summary>
		public bool status{get;private set;}

		/// <summary>
		/// X offsets for a row of 1 to 5 thumbnails. A row is picked by the rare card count minus
		/// one, capped at 4.
		/// </summary>
		readonly List<List<float>> CARD_POS = new List<List<float>>() {
			new List<float>(){0},
			new List<float>(){-55, 55},
			new List<float>(){-100, 0, 100},
			new List<float>(){-150, -50, 50, 150},
			new List<float>(){-180, -90, 0, 90, 180}
		};

		public static CardSellConfirmContent Create(GameObject parent)
		{
			var content = Instantiate(Resources.Load<CardSellConfirmContent>("Prefabs/Window/Card/CardSellConfirmContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}

		public CardSellConfirmContent SetCards(List<UserCardInfo> cards,int price,bool isPoint)
		{
			// The price is followed directly by the localized currency name: the alternacoin key
			// when isPoint is true, otherwise the luna key.
			string priceStr = price.ToString() + Localize.Get(isPoint ? "reward.point.alternacoin" : "reward.point.luna");
			message.text = Localize.Get("home.card_sell.confirm_message",cards.Count,priceStr);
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
			// With 6 rare cards, col_index is 4. The first five sit at -180 to 180 with y 50, and
			// the sixth uses row_index 0, so it sits at -180 with y -50.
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


			// Draws the current status before the check button is bound.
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
			// Unlike the rare enhance content, the check box swaps its sprite instead of being
			// hidden.
			checkSprite.spriteName = !status ? "base_check_off" : "base_list";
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
			// With no OK button set yet, only the check box visuals change.
			if(okButton == null) return;
			okButton.enabledCollider = enable;
			okButton.widget.alpha = enable ? 1f : 0.3f;
		}
	}
}
