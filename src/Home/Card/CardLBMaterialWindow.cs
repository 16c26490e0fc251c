/*
 * Medium window, 520 high, hosting CardLBMaterialContent. It passes itself to the content, so the
 * content's goto button can ask the nearest CardLimitBreakDisplay above it to switch to quest
 * select.
 */
using UnityEngine;
using Network;

namespace Home.Card
{
	public class CardLBMaterialWindow : DalnomexCommonWindowBase
	{
		CardLBMaterialContent _content;

		public static CardLBMaterialWindow Create(GameObject parent,ItemInfo item,int needQuantity,int userQuantity)
		{
			var window = Create<CardLBMaterialWindow>(parent);
			window.SetContent(item,needQuantity,userQuantity);
			return window;
		}


		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<CardLBMaterialWindow>(WindowSize.SIZE_M,520)
			.SetTitle<CardLBMaterialWindow>(Localize.Get("home.card_lb.popup.title"));
			_content = CardLBMaterialContent.Create(this,gameObject);
		}

		public CardLBMaterialWindow SetContent(ItemInfo item,int needQuantity,int userQuantity)
		{
			_content.SetContent(item,needQuantity,userQuantity);
			return this;
		}

		public void OnClickChangeDisplay()
		{
			// Passes this window so the display can handle it while switching.
			GetComponentInParent<CardLimitBreakDisplay>().SwitchDisplayByWindow(this,HomeSceneManager.DisplayState.QUEST_SELECT);
		}

		/// <summary>
		/// Exposes the base class's rootObject to outside callers.
		/// </summary>
		public GameObject GetRootObject()
		{
			return rootObject;
		}
	}
}
