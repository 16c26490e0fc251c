/*
 * Medium window titled for skill changes, with a single OK button that closes it. Create builds it
 * and passes the before and after card states to CardEnhanceAnimationSkillContent through
 * SetContent.
 */
using UnityEngine;
using Network;

namespace Home.Card
{
	public class CardEnhanceAnimationSkillWindow : DalnomexCommonWindowBase
	{
		private CardEnhanceAnimationSkillContent _content;

		public static CardEnhanceAnimationSkillWindow Create(GameObject parent,UserCardInfo before,UserCardInfo after)
		{
			var window = Create<CardEnhanceAnimationSkillWindow>(parent);
			window.SetContent(before,after);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<CardEnhanceAnimationSkillWindow>(WindowSize.SIZE_M);
			this.SetTitle<CardEnhanceAnimationSkillWindow>(Localize.Get("home.card_enhance.skill_window.title"));
			AddWindowButton(ButtonType.SINGLE_OK,Close);
			// The content is created here and is the object SetContent forwards to.
			_content = CardEnhanceAnimationSkillContent.Create(gameObject);
		}

		public CardEnhanceAnimationSkillWindow SetContent(UserCardInfo before,UserCardInfo after)
		{
			_content.SetContent(this,before,after);
			return this;
		}
	}

}
