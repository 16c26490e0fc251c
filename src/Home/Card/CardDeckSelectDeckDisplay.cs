/*
 * Holds the deck currently shown on the selection screen and forwards setup, teardown and the
 * deck-change slide to CardDeckSelectDeckUI. ChangeDeck waits for the slide coroutine to finish
 * and then runs the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Home.Card
{
	public class CardDeckSelectDeckDisplay : MonoBehaviour
	{
		[SerializeField]
		private CardDeckDisplay display = null;

        [SerializeField]
		private CardDeckSelectDeckUI uiController = null;

		[SerializeField]
		private UIPanel _panel = null;

		public Action<TalsaRa.InputManager.Direction> OnFlick;

		public CardDeckSelectDeckUI ui
		{
			get { return this.uiController; }
		}

		public UIPanel panel
		{
			get
			{
				return _panel;
			}
		}

		public ChangeCardDeckDto userDeck;

		public IEnumerator Setup(ChangeCardDeckDto deck)
		{
			this.userDeck = deck;
			this.uiController.SetupUI(deck);
			// Being an iterator, the method runs its body only when it is enumerated or started as
			// a coroutine, and it finishes in that first step.
			yield break;
		}

		public void DisableTask()
		{
			this.userDeck = null;
			this.uiController.DisableTask();
		}

		public IEnumerator ChangeDeck(ChangeCardDeckDto deck, bool flip, Action callback)
		{
			// If the UI is already sliding, MoveUI ends at once, but the callback still runs.
			yield return this.StartCoroutine(this.uiController.MoveUI(deck, flip));

			if (callback != null)
			{
				callback();
			}
		}
	}
}
