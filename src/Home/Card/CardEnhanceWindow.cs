/*
 * Small confirmation window for enhancing a card. OnAwake sets its size and title, hides the close
 * button and creates CardEnhanceContent. Create then passes the enhance type, count and skill up
 * flag to that content.
 */
using UnityEngine;
using Network;

namespace Home.Card
{
	public class CardEnhanceWindow : DalnomexCommonWindowBase
	{
		private CardEnhanceContent _content;

		public static CardEnhanceWindow Create(GameObject parent,CardEnhanceDisplay.EnhanceType type,int num,bool isSkillUp)
		{
			var window = Create<CardEnhanceWindow>(parent);
			window.SetContent(type,num,isSkillUp);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<CardEnhanceWindow>(WindowSize.SIZE_S)
				.SetTitle<CardEnhanceWindow>(Localize.Get("home.card_disp.popup.title_confirm"));
			_content = CardEnhanceContent.Create(gameObject);
		}

		public CardEnhanceWindow SetContent(CardEnhanceDisplay.EnhanceType type , int num, bool isSkillUp)
		{
			_content.SetContent(type,num,isSkillUp);
			return this;
		}
	}
}
