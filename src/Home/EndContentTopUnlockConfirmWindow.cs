/*
 * Window hosting EndContentTopUnlockConfirmContent under a localized title, with no close button.
 * Its content is created in OnAwake, so SetContent relies on OnAwake having run first. SetContent
 * also hooks the content's button: pressing it switches the home scene to the quest top and closes
 * this window.
 */
using UnityEngine;

namespace Home
{
	public class EndContentTopUnlockConfirmWindow : DalnomexCommonWindowBase
	{
		private EndContentTopUnlockConfirmContent _content;

		public static EndContentTopUnlockConfirmWindow Create(GameObject parent)
		{
			EndContentTopUnlockConfirmWindow window = DalnomexCommonWindowBase.Create<EndContentTopUnlockConfirmWindow>(parent);
			window.SetTitle<EndContentTopUnlockConfirmWindow>(Localize.Get("ec.top.popup.unlock_confirm.title"));
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;
			SetWindowSize<EndContentTopUnlockConfirmWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M, 518);
			_content = EndContentTopUnlockConfirmContent.Create(gameObject);
		}

		public EndContentTopUnlockConfirmWindow SetContent(Network.EndContentInfo ec, System.Action longPress)
		{
			_content.SetContent(ec, longPress);
			// Assigning the action after SetContent is enough, because it is only read when the
			// button is clicked.
			_content.displayChangeAction = OnClickDisplayChangeButton;

			return this;
		}
		
		private void OnClickDisplayChangeButton()
		{
			// The scene manager is looked up among this window's ancestors, so the window is
			// expected to sit under a HomeSceneManager.
			var manager = GetComponentInParent<HomeSceneManager>();
			manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP, null);
			Close();
		}
	}
}
