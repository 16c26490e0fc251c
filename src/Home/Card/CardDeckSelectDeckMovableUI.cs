/*
 * One page of the deck selection screen: four content modules show members 0 to 3 of a deck. Each
 * public call is passed to all four modules in the same order, so the page sets up, animates,
 * stops and tears down as one unit.
 */
using UnityEngine;

namespace Home.Card
{
	public class CardDeckSelectDeckMovableUI : MonoBehaviour
	{
		[SerializeField]
		private UIWidget container;

		[SerializeField]
		private CardDeckDeckContentModule leaderCard;

		[SerializeField]
		private CardDeckDeckContentModule deckCard1;

		[SerializeField]
		private CardDeckDeckContentModule deckCard2;

		[SerializeField]
		private CardDeckDeckContentModule deckCard3;

		public UIWidget widget
		{
			get { return this.container; }
		}

		public void SetupUI(ChangeCardDeckDto deck)
		{
			// GetMember returns null past the end of the list, and a null member shows a blank
			// panel; the deck constructor already pads the list to four slots.
			this.leaderCard.Setup(deck.GetMember(0));
			this.deckCard1.Setup(deck.GetMember(1));
			this.deckCard2.Setup(deck.GetMember(2));
			this.deckCard3.Setup(deck.GetMember(3));
		}

		public void ShowParameterAnimation()
		{
			this.leaderCard.ShowParameterAnimation();
			this.deckCard1.ShowParameterAnimation();
			this.deckCard2.ShowParameterAnimation();
			this.deckCard3.ShowParameterAnimation();
		}

		public void StopParameterAnimation()
		{
			this.leaderCard.StopParameterAnimation();
			this.deckCard1.StopParameterAnimation();
			this.deckCard2.StopParameterAnimation();
			this.deckCard3.StopParameterAnimation();
		}

		public void DisableTask()
		{
			this.leaderCard.DisableTask();
			this.deckCard1.DisableTask();
			this.deckCard2.DisableTask();
			this.deckCard3.DisableTask();
		}
	}
}
