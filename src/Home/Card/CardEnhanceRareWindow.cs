/*
 * Large confirmation window for enhancing with rare cards. It is 625 high from OnAwake, and
 * SetEnhanceCards enlarges it when a second row of thumbnails is needed before handing the cards
 * to CardEnhanceRareContent.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;

namespace Home.Card
{
	public class CardEnhanceRareWindow : DalnomexCommonWindowBase
	{
		private CardEnhanceRareContent _content;

		public static CardEnhanceRareWindow Create(GameObject parent,List<UserCardInfo> cards,bool isSkillup)
		{
			var window = Create<CardEnhanceRareWindow>(parent);
			window.SetEnhanceCards(cards,isSkillup);
			return window;
		}
		
		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<CardEnhanceRareWindow>(WindowSize.SIZE_L,625)
			.SetTitle<CardEnhanceRareWindow>(Localize.Get("home.card_disp.popup.title_confirm"));
			_content = CardEnhanceRareContent.Create(gameObject);
		}

		public CardEnhanceRareWindow SetEnhanceCards(List<UserCardInfo> cards,bool isSkillup)
		{
			int count = 0;
			foreach(var c in cards)
			{
				// Uses the same rarity 3 threshold as CardEnhanceRareContent, so the window height
				// matches the content's row count.
				if(c.masterCard.rarity >= 3) count ++;
			}
			
			// More than five rare cards means two rows, so the window grows to 745 and the content
			// moves to y 330.
			if(count > 5)
			{
				this.SetWindowSize<CardEnhanceRareWindow>(WindowSize.SIZE_L,745);
				_content.transform.localPosition = new Vector3(0,330,0);
			}
			
			// Skill up moves the content a further 20 units up, on top of any move made above.
			if(isSkillup)
			{
				Vector3 pos = _content.transform.localPosition;
				_content.transform.localPosition = new Vector3(pos.x,pos.y +20,pos.z);
			}
			
			_content.SetCards(cards,isSkillup);
			return this;
		}

		/// <summary>
		/// Forwards the OK button so the content can keep it disabled until the check box is
		/// ticked.
		/// </summary>
		public void SetOKButton(DalnomexButtonBase b)
		{
			_content.SetOKButton(b);
		}
	}
}
