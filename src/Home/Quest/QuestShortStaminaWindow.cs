/*
 * Shows a stamina-shortage window whose content offers two ways to recover. Each way opens its own
 * window and closes this one only when recovery succeeds. Create records the parent for later
 * windows and passes the needed stamina to the content.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Quest
{
	/// <summary>
	/// スタミナ不足ウィンドウ. クォーツかアイテムでの回復を選ばせる.
	/// </summary>
	public class QuestShortStaminaWindow : DalnomexCommonWindowBase
	{
		private QuestShortStaminaContent _content;
		private GameObject _parent;

		public static QuestShortStaminaWindow Create(GameObject parent, int consumption)
		{
			// SetContent, called next, uses _content, which only OnAwake creates.
			var window = Create<QuestShortStaminaWindow>(parent);
			window._parent = parent;
			window.SetContent(consumption);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			this.SetWindowSize<QuestShortStaminaWindow>(WindowSize.SIZE_M)
				.SetTitle<QuestShortStaminaWindow>(Localize.Get("home.quest.stamina_window.title"))
				;

			_content = QuestShortStaminaContent.Create(this.gameObject, this);
		}

		public QuestShortStaminaWindow SetContent(int consumption)
		{
			_content.SetContent(consumption);
			return this;
		}

		// クォーツでスタミナ回復するウィンドウを開く
		public void SelectQuartz()
		{
			// The shop component is added to this window's object, and its close callback decides
			// whether this window closes too.
			var shop = MonoBehaviourExtend.WeakAddComponent<ShopRecoverEnergy>(this.gameObject);
			// 回復できた時だけこのウィンドウも閉じる
			shop.OnCloseWindow = (result) =>
			{
				if (result == ShopRecoverEnergy.ResultState.SUCCESS)
				{
					this.Close();
				}
			};
			shop.OpenWindow(this.gameObject, GameEnum.ShopType.RECOVER_STAMINA);
		}

		// アイテムを使用してスタミナ回復するウィンドウを開く
		public void SelectItem()
		{
			// Opened under the saved parent rather than under this window, so it sits beside this
			// window and is closed separately.
			var window = RecoverItemListWindow.Create(_parent, GameEnum.ItemCategory.HEAL_STAMINA);
			window.RegisterOnItemUsed(useResult =>
			{
				// 成功時の結果はアイテム使用側が表示するので、ここでは閉じるだけ
				if (useResult == ItemUseInterface.UseResult.SUCCESS)
				{
					window.Close();
					this.Close();
					return;
				}

				// On any result other than success, both windows stay open and this small popup
				// reports the failure; its OK button closes only the popup.
				var resultPopup = CreateCommonWindow(this.gameObject);
				resultPopup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S);
				resultPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("item_catalog.stamina_recover_failed_window.title"));
				resultPopup.SetMessage<DalnomexCommonWindowBase>(Localize.Get("item_catalog.stamina_recover_failed_window.message"));
				resultPopup.AddButton<DalnomexCommonWindowBase>(
					DalnomexCommonWindowBase.ButtonType.SINGLE_OK,
					() =>
					{
						resultPopup.Close();
					});
				resultPopup.Open();
			});

			window.Open();
		}
	}
}
