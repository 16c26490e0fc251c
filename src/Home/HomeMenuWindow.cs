/*
 * Hosts the home menu as a large common window and turns each menu tap into a scene display change
 * or a popup. Create stores the scene manager and the notification counts before building the
 * content. The content receives this window, so its cells can call OnTapCallback.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Home
{
	public class HomeMenuWindow : DalnomexCommonWindowBase
	{
		public enum MenuType
		{
			HOME,
			QUEST,
			CARD,
			ANNOUNCE,
			GIFT,
			FRIEND,
			STORY,
			FAVORITE,
			PROFILE,
			SHOP,
			ITEM,
			EXCHANGE,
			HELP,
			OPTION,
			CONTACT,
			DATA_TAKEOVER,
			INVITE_FRIEND,
			SERIAL_CODE,
			TITLE_BACK,
		}

		private HomeSceneManager    _manager;           // シーンマネージャ
		private Dictionary<HomeMenuController.NotiType, int>    _notiCountList;     // 通知数管理


		public static HomeMenuWindow Create(GameObject parent, HomeSceneManager manager, Dictionary<HomeMenuController.NotiType, int> notiCountList)
		{
			// The manager and counts are set right after creation and before CreateContent,
			// because the content is built from the counts and taps are routed through the
			// manager.
			HomeMenuWindow window = Create<HomeMenuWindow>(parent);
			window._manager = manager;
			window._notiCountList = notiCountList;
			
			window.CreateContent();

			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			
			// The menu has no close button; it closes only after a menu choice is handled.
			isShowCloseButton = false;

			// ウィンドウ情報更新
			this.SetWindowSize(WindowSize.SIZE_L)
				.SetTitle(Localize.Get("ui.menu.title"))
				.SetMessage(string.Empty);
		}

		/// <summary>
		/// コンテンツ生成
		/// </summary>
		private void CreateContent()
		{
			HomeMenuContent.Create(gameObject, this, _notiCountList);
		}

		public void OnTapCallback(MenuType type)
		{
			// Most entries switch the home scene's display. ANNOUNCE, HELP and CONTACT open a
			// popup instead, and TITLE_BACK returns to the title scene.
			switch(type)
			{
			case MenuType.HOME:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PAGE);
				}
				break;
				
			case MenuType.QUEST:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.QUEST_TOP);
				}
				break;
				
			case MenuType.CARD:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CARD_TOP);
				}
				break;
				
			case MenuType.ANNOUNCE:
				{
					var window = InformationWindow.CreateInformationWindow(transform.root.gameObject);
					// This window's close callback is handed to the information window and cleared
					// here, so it runs when that popup closes rather than staying with this menu.
					window.OnCloseWindow = OnCloseAction;
					OnCloseAction = null;
				}
				break;
				
			case MenuType.GIFT:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.GIFT_BOX);
				}
				break;
				
			case MenuType.FRIEND:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.FRIEND_TOP);
				}
				break;
				
			case MenuType.STORY:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.PLAYBACK);
				}
				break;
				
			case MenuType.FAVORITE:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.FAVORITE);
				}
				break;
				
			case MenuType.PROFILE:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MY_PROFILE);
				}
				break;
				
			case MenuType.SHOP:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.SHOP);
				}
				break;
				
			case MenuType.ITEM:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.ITEM_CATALOG);
				}
				break;
				
			case MenuType.EXCHANGE:
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.EXCHANGE_TOP);
				}
				break;
				
			case MenuType.HELP:
				{
					var window = HelpWindow.OpenWindow(transform.root.gameObject);
					window.OnCloseWindow = OnCloseAction;
					OnCloseAction = null;
				}
				break;
				
			case MenuType.OPTION:
				_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.OPTION);
				break;
				
			case MenuType.CONTACT:
				// Same handover of the close callback as for announcements and help, passed here
				// as an argument instead.
				ContractWindow.OpenWindow(transform.root.gameObject, OnCloseAction);
				OnCloseAction = null;
				break;
				
			case MenuType.DATA_TAKEOVER:				
				// In the closed beta build these features show a notice popup instead of switching
				// the display.
				if( GameDefine.isCBT )
				{
					OpenBetaPopup();
				}
				else
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.MIGRATION);
				}
				break;
							
			case MenuType.INVITE_FRIEND:
				if( GameDefine.isCBT )
				{
					OpenBetaPopup();
				}
				else
				{
					_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.INVITATION);
				}
				break;
				
			case MenuType.SERIAL_CODE:
				_manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.SERIAL_CODE);
				break;
				
			case MenuType.TITLE_BACK:
				DalnomexErrorUtility.ReturnToTitleScene();
				break;
			}

			// Runs for every type, including values that have no case, so the menu always closes
			// after a tap.
			Close();
		}

		private void OpenBetaPopup()
		{
			// Medium notice with only a title and a message; no buttons are added here.
			DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);
			
			window.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				 .SetTitle(Localize.Get("openbeta.limit_function.title"))
			     .SetMessage(Localize.Get("openbeta.limit_function.message"));

			window.Open();
		}
	}
}
