/*
 * Window that offers two ways to recover BP, buying with quartz or using an item, and closes
 * itself once recovery goes through. OnAwake creates the content before Create calls SetContent,
 * so the content already exists at that point. The content's buttons call back into SelectQuartz
 * and SelectItem.
 */
using UnityEngine;
using TalsaRa;

namespace Home
{
	// BP回復ウィンドウ.
	public class BPRecoverWindow : DalnomexCommonWindowBase
	{
		private BPRecoverContent _content;
		private GameObject _parent;

		public static BPRecoverWindow Create(GameObject parent, int consumption)
		{
			var window = Create<BPRecoverWindow>(parent);
			window._parent = parent;
			window.SetContent (consumption);
			return window;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			isShowCloseButton = false;

			this.SetWindowSize<BPRecoverWindow>(WindowSize.SIZE_M)
				.SetTitle<BPRecoverWindow>(Localize.Get("arena.window.bp_recover.title"))
				;

			_content = BPRecoverContent.Create (this.gameObject, this);
		}

		public BPRecoverWindow SetContent(int consumption)
		{
			_content.SetContent (consumption);
			return this;
		}

		// クォーツでBP回復するウィンドウを開く
		public void SelectQuartz()
		{
			var shop = MonoBehaviourExtend.WeakAddComponent<ShopRecoverEnergy> (this.gameObject);
			// Only a SUCCESS result closes this window; any other result leaves it open.
			shop.OnCloseWindow = (result) => 
			{
				if(result == ShopRecoverEnergy.ResultState.SUCCESS)
				{
					this.Close();
				}
			};
			shop.OpenWindow(this.gameObject, GameEnum.ShopType.RECOVER_ARENA);
		}

		// アイテムを使用してBP回復するウィンドウを開く
		public void SelectItem()
		{
			// The item list opens under the stored parent, not under this window.
			var window = RecoverItemListWindow.Create (_parent, GameEnum.ItemCategory.HEAL_BP);
			window.RegisterOnItemUsed (useResult =>
			{
				var resultPopup = CreateCommonWindow (this.gameObject);
				resultPopup.SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S);
				if(useResult == ItemUseInterface.UseResult.SUCCESS)
				{
					resultPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("item_catalog.bp_recoverd_window.title"));
					resultPopup.SetMessage<DalnomexCommonWindowBase>(Localize.Get("item_catalog.bp_recoverd_window.message"));
				}
				else
				{
					resultPopup.SetTitle<DalnomexCommonWindowBase>(Localize.Get("item_catalog.bp_recover_failed_window.title"));
					resultPopup.SetMessage<DalnomexCommonWindowBase>(Localize.Get("item_catalog.bp_recover_failed_window.message"));
				}
				// Success and failure end with the same OK action, which closes the result popup,
				// the item list and this window, in that order.
				resultPopup.AddButton<DalnomexCommonWindowBase>(
					DalnomexCommonWindowBase.ButtonType.SINGLE_OK,
					() =>
					{
						resultPopup.Close();
						window.Close();
						this.Close();
					});
				resultPopup.Open();
			});

			window.Open();
		}
	}
}
