/*
 * Runs two page objects so that changing decks slides the old page out and the new one in.
 * currentModule is on screen, subModule waits off screen, and the two swap roles after each slide.
 * Start scales the fixed and movable UI by screen height against a 1138 base and widens the base
 * sprites to the screen width in scaled units. SetupUI also updates the team number label and the
 * carousel from the display's current deck index. _busy drops MoveUI calls while a slide is
 * running.
 */
using TalsaRa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Home.Card
{
	public class CardDeckSelectDeckUI : MonoBehaviour
	{
		private const float BASE_UI_HEIGHT = 1138f;

		[SerializeField]
		private CardDeckDisplay display = null;

		[SerializeField]
		private CardDeckSelectDeckDisplay selectDisplay = null;

		[SerializeField]
		private UIWidget fixUI = null;

		[SerializeField]
		private List<CardDeckSelectDeckMovableUI> movableUIs = null;

		[SerializeField]
		private List<UIWidget> baseSprites = null;

		[SerializeField]
		private UILabel teamNumLabel = null;

		[SerializeField]
		private DalnomexUICarousel _carousel = null;

		private bool _busy = false;

		private CardDeckSelectDeckMovableUI currentModule;

		private CardDeckSelectDeckMovableUI subModule;

		public void Awake()
		{
			// Requires at least two entries in movableUIs; the first one starts on screen.
			currentModule = movableUIs[0];
			subModule = movableUIs[1];
		}

		public void Start()
		{
			var height = TalsaRa.ScreenManager.ScreenSize.y;
			// Example: a 1080 by 2276 screen gives scale 2, so the base sprites become floor(1080
			// / 2) = 540 units wide.
			var scale = height / BASE_UI_HEIGHT;
			var v = new Vector3(scale, scale, 1);
			this.fixUI.transform.localScale = v;
			this.movableUIs[0].transform.localScale = this.movableUIs[1].transform.localScale = v;

			int width = Mathf.FloorToInt(TalsaRa.ScreenManager.ScreenSize.x / scale);
			this.baseSprites.ForEach(ui =>
			{
				ui.width = width;
			});

			currentModule.transform.localPosition = Vector3.zero;
			// Parks the spare page one screen width off to the side.
			subModule.transform.localPosition = new Vector3(TalsaRa.ScreenManager.ScreenSize.x, 0, 0);
		}

		public void SetupUI(ChangeCardDeckDto deck, CardDeckSelectDeckMovableUI target = null)
		{
			if (target == null)
			{
				target = currentModule;
			}

			target.SetupUI(deck);

			var idx = (int)this.display.currentDeck;

			// The deck index is zero-based, so the label shows idx + 1.
			this.teamNumLabel.text = Localize.Get("home.quest_deck.team_num", idx + 1);

			// The first call initializes the carousel with the user's deck count; later calls only
			// move it to the index.
			if (this._carousel.initialized)
			{
				this._carousel.MoveIndex(idx);
			}
			else
			{
				this._carousel.Init(DalnomexDataManager.GetUser().GetUserDecks().userDecks.Count, idx);
			}
		}

		public IEnumerator MoveUI(ChangeCardDeckDto info, bool flip)
		{
			// A call made during a slide returns without showing its deck.
			if (this._busy)
			{
				yield break;
			}
			this._busy = true;

			// flip negates the offset, which reverses the slide direction for both pages.
			float pos = flip ? TalsaRa.ScreenManager.ScreenSize.x * -1 : TalsaRa.ScreenManager.ScreenSize.x;
			this.SetupUI(info, subModule);
			subModule.transform.localPosition = Vector3.zero;

			DalnomexCommonAnimation.CommonTransition.SpecifiedSlideOut(currentModule.widget, new Vector3(-pos, 0, 0)).Play();

			yield return DalnomexCommonAnimation.CommonTransition.SpecifiedSlideIn(subModule.widget, new Vector3(pos, subModule.transform.localPosition.y, 0)).Play().WaitForCompletion();

			// The pages swap roles, so the page that just slid in becomes currentModule.
			var tmp = subModule;
			subModule = currentModule;
			currentModule = tmp;

			subModule.transform.localPosition = new Vector3(TalsaRa.ScreenManager.ScreenSize.x * -1, 0);

			this._busy = false;
		}

		public void StopParameterAnimation()
		{
			this.currentModule.StopParameterAnimation();
			this.subModule.StopParameterAnimation();
		}

		public void ShowParameterAnimation()
		{
			// Only the visible page animates, while the stop call covers both pages.
			this.currentModule.ShowParameterAnimation();
		}

		public void DisableTask()
		{
			this.currentModule.DisableTask();
			this.subModule.DisableTask();
		}
	}
}
