/*
 * Small window, 410 high, with the recommendation title, hosting CardRecommendCardContent.
 */
using UnityEngine;
using Network;
using System;

namespace Home.Card
{
	public class CardRecommendCardWindow : DalnomexCommonWindowBase
	{
		private CardRecommendCardContent _content;
		
		public static CardRecommendCardWindow Create(GameObject parent)
		{
			return Create<CardRecommendCardWindow>(parent);
		}
		
		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<CardRecommendCardWindow>(WindowSize.SIZE_S,410)
			.SetTitle<CardRecommendCardWindow>(Localize.Get("home.card_popup.recommend"));
			_content = CardRecommendCardContent.Create(gameObject);
		}

		/// <summary>
		/// Returns the rare1, rare2 and lv1 flags as a tuple, in that order.
		/// </summary>
		public Tuple<bool,bool,bool> GetStatus()
		{
			return new Tuple<bool,bool,bool>(_content.rare1Status,_content.rare2Status,_content.lv1Status);
		}
	}
}
