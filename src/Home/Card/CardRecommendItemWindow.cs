/*
 * Small window with the recommendation title, hosting CardRecommendItemContent.
 */
using UnityEngine;
using Network;

namespace Home.Card
{
	public class CardRecommendItemWindow : DalnomexCommonWindowBase
	{
		private CardRecommendItemContent _content;

		public static CardRecommendItemWindow Create(GameObject parent)
		{
			return Create<CardRecommendItemWindow>(parent);
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<CardRecommendItemWindow>(WindowSize.SIZE_S)
				.SetTitle<CardRecommendItemWindow>(Localize.Get("home.card_popup.recommend"));
			_content = CardRecommendItemContent.Create(gameObject);
		}

		/// <summary>
		/// True when the higher option is selected.
		/// </summary>
		public bool GetStatus()
		{
			return _content.status;
		}
	}
}
