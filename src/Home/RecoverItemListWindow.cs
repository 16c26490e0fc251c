/*
 * Wraps RecoverItemListContent in a common window with a title and close button. Create
 * instantiates the prefab under the parent, builds the window as its child, then builds the
 * content inside the window's base sprite. Open and Close drive the window, and closing destroys
 * the whole object.
 */
using System;
using UnityEngine;
using Dalnomex.Api;
using Home;
using Network;

namespace Home
{
	public class RecoverItemListWindow : TalsaRa.MonoBehaviourExtend
	{
		public Action OnCloseWindow { get; set; }

		private const string PREFAB_PATH = "Prefabs/Window/Item/RecoverItemListWindow";

		private DalnomexCommonWindowBase window;
		private RecoverItemListContent content;

		private UserItemInfo _itemListInfo;

		public static RecoverItemListWindow Create(
			GameObject parent, GameEnum.ItemCategory category = GameEnum.ItemCategory.HEAL_STAMINA)
		{
			RecoverItemListWindow obj = GameObject.Instantiate(Resources.Load<RecoverItemListWindow>(PREFAB_PATH));

			obj.AddChildWithLocalTransform(obj.gameObject, parent);
			obj._CreateWindow(obj.gameObject, category);
			// The window must exist first because the content is parented to window.baseSprite.
			obj._CreateContent(obj.window.baseSprite.gameObject, category);
			return obj;
		}

		/// <summary>
		/// Valid only after Create, which builds the content.
		/// </summary>
		public void RegisterOnItemUsed(Action<ItemUseInterface.UseResult> onItemUsed)
		{
			content.RegisterOnItemUsed(onItemUsed);
		}

		public void Open()
		{
			if (window != null)
			{
				window.Open();
			}
		}

		public void Close()
		{
			// OnCloseWindow runs before the window starts closing.
			if(OnCloseWindow != null){
				OnCloseWindow();
			}
			if (window != null)
			{
				window.Close();
				// Destroying this object also removes the window and content, which sit below it.
				// Unity's null check is false once the object has been destroyed.
				window.OnCloseAction = () =>
				{
					if (gameObject != null)
					{
						Destroy(this.gameObject);
					}
				};
			}
		}

		private void _CreateWindow(GameObject parent, GameEnum.ItemCategory category)
		{
			this.window = DalnomexCommonWindowBase.CreateCommonWindow(parent);

			this.window
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M, 750)
				.SetTitle(Localize.Get("item_catalog.item_use_confirm_window.title"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, () => { this.Close(); });
		}

		private void _CreateContent(GameObject parent, GameEnum.ItemCategory category)
		{
			this.content = RecoverItemListContent.Create(this.window.baseSprite.gameObject, category);
		}
	}
}
