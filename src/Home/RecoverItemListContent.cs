/*
 * Builds the scrollable list of usable items for one item category and runs the use flow for a
 * tapped item. Create instantiates the prefab under the parent and starts a coroutine. The
 * coroutine waits for the item-list request, stores the response, then builds seven real cells and
 * one virtual cell per unexpired item in the ListDragArea. Each real cell calls
 * CreateItemUseFactory with its item. That method picks a use component by category, opens it,
 * turns list scrolling off while it is open and passes results to the callback set by
 * RegisterOnItemUsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnomex.Api;
using Home.ItemCatalog;
using Network;
using TalsaRa;
using TalsaRa.InvokeExtension;
using System;

namespace Home
{
	public class RecoverItemListContent : MonoBehaviourExtend
	{
		private const string PREFAB_PATH = "Prefabs/Window/Item/RecoverItemListContent";

		[SerializeField]
		private ItemListRealCell itemListRealCellPrefab;

		public DalnomexCommonWindowBase window;

		private UserItemListInfo _itemListInfo;

		/// <summary>
		/// Number of real cell objects created, however many items are listed.
		/// </summary>
		private const int CELL_COUNT = 7;

		private const float LIST_AREA_TOP_MARGIN = 200f;

		private const float LIST_AREA_BOTTOM_MARGIN = 200f;

		[SerializeField]
		private ListDragArea _listDragArea;

		private List<ItemListVirtualCell> _cells;
		/// <summary>
		/// Holds the use component opened most recently; each use replaces it.
		/// </summary>
		private ItemUseInterface _itemUseinterface;
		private GameObject _parent;

		private Action<ItemUseInterface.UseResult> _onItemUsed;

		public static RecoverItemListContent Create(GameObject parent, GameEnum.ItemCategory category = GameEnum.ItemCategory.HEAL_STAMINA)
		{
			RecoverItemListContent obj = GameObject.Instantiate(Resources.Load<RecoverItemListContent>(PREFAB_PATH));

			obj._parent = parent;
			obj.AddChildWithLocalTransform(obj.gameObject, parent);
			obj.SetLayer(parent.layer);
			obj._CreateContent(category);
		return obj;
		}

		private void _CreateContent(GameEnum.ItemCategory category)
		{
			StartCoroutine(_StartCreateContent(category));
		}

		private IEnumerator _StartCreateContent(GameEnum.ItemCategory category)
		{
			// _ModuleSetup reads _itemListInfo, so it must wait until the request has finished.
			yield return StartCoroutine(_FetchRecoverItemListAPI(category));
			_ModuleSetup();
		}

	/// <summary>
	/// A null response becomes an empty info object, so later code never sees null. Always returns
	/// true.
	/// </summary>
	private bool _ValidationAndUpdateInfo(ItemListResponseDto dto)
	{
		if (dto != null)
		{
			this._UpdateItemListInfo(new UserItemListInfo(dto));
		}
		else
		{
			this._UpdateItemListInfo(new UserItemListInfo());
		}

		return true;
	}

	private IEnumerator _FetchRecoverItemListAPI(GameEnum.ItemCategory category)
	{
		var connection = new ItemListConnection(
			category.ToString(),
			(dto, dto2) =>
			{
				return this._ValidationAndUpdateInfo(dto);
			});

		yield return connection;
	}

	private void _UpdateItemListInfo(UserItemListInfo info)
	{
		_itemListInfo = info;

		if (_itemListInfo == null)
		{
			_itemListInfo = new UserItemListInfo();
		}
	}

	private void _ModuleSetup()
	{
		_InitRealCell();
		_SetModules();
		_SetDragArea();
		_ResetScroll();
	}

	private void _InitRealCell()
	{
		_listDragArea.ListClear();

		for (int cell_idx = 0; cell_idx < CELL_COUNT; cell_idx++)
		{
			ItemListRealCell cell = this._CreateItemModule();
			
			// Each cell calls back into CreateItemUseFactory with the item to use.
			cell.RegisterOnItemUseBehaviour(this.CreateItemUseFactory);
			cell.ChangeTumbSize(DalnomexThumbnailController.ThumbSize.SIZE_M);

			_listDragArea.CellAdd(cell);
		}
	}

	private void _SetModules()
	{
		_cells = new List<ItemListVirtualCell>();

		for (int item_idx = 0; item_idx < _itemListInfo.list.Count; item_idx++)
		{
			// Items failing CheckTime are skipped. The index is _cells.Count, so indices stay
			// contiguous: if A is expired, B and C get 0 and 1.
			if(!_itemListInfo.list[item_idx].CheckTime())
			{
				continue;
			}
			ItemListVirtualCell cell = new ItemListVirtualCell(_cells.Count, _itemListInfo.list[item_idx]);
			_cells.Add(cell);
		}

		// Copied into a base-typed list because List<T> is not covariant.
		List<ListVirtualCellBase> bases = new List<ListVirtualCellBase>();
		foreach (var tmp in _cells)
		{
			bases.Add(tmp);
		}
		_listDragArea.SetVirtualCellList(bases);

		_listDragArea.SortUpdate();
	}

	private void _SetDragArea()
	{
	}

	private void _ResetScroll()
	{
		_listDragArea.SetInitialize();

	}
	private ItemListRealCell _CreateItemModule()
	{
		return Instantiate<ItemListRealCell>(itemListRealCellPrefab);
	}
	public void CreateItemUseFactory(UserItemInfo itemInfo)
	{
		// An item that fails CheckTime shows an expiry message instead of being used.
		if (!itemInfo.CheckTime())
		{
			//ここには来ないはず
			DalnomexCommonWindowBase expiredWindow = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
			expiredWindow
			.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
			.SetTitle(Localize.Get("item.one_day_only.after_day.title"))
			.SetMessage(Localize.Get("item.one_day_only.after_day.message"))
			.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, expiredWindow.Close);
			expiredWindow.Open();
		}
		else
		{
			switch (itemInfo.effect.category)
			{
				// Gacha tickets forward only SUCCESS results; limit-break materials forward every
				// result.
				case GameEnum.ItemCategory.GACHA_TICKET:
					SetButton<NormalItemUse>(itemInfo,
						     (ItemUseInterface.UseResult useResult) =>
						     {
							     if(useResult == ItemUseInterface.UseResult.SUCCESS && _onItemUsed != null)
							     {
								     _onItemUsed.Invoke(useResult);
							     }
						     });
					break;

				case GameEnum.ItemCategory.LIMITBREAK_MATERIAL:
				{
					SetButton<NormalItemUse>(itemInfo,
						(ItemUseInterface.UseResult useResult) =>
						{
							if(_onItemUsed != null){
								_onItemUsed.Invoke(useResult);
							}
						});
					break;
				}
			case GameEnum.ItemCategory.HEAL_STAMINA:
			{
				// Stamina and BP items check CanUseItem first and show the can't-use popup when it
				// fails. On use they log the result, forward it and turn scrolling back on.
				_itemUseinterface = _GetItemInterface<HealStaminaItemUse>();

				if (_itemUseinterface.CanUseItem())
				{
					_itemUseinterface.Create(new ItemUseInterfaceSetting(_parent, itemInfo));
					_itemUseinterface.OnOpen = () =>
					{
						this._SetActiveItemScroll(false);
					};
					_itemUseinterface.OnClose = () =>
					{
						this._SetActiveItemScroll(true);
					};
					_itemUseinterface.OnUse = result =>
					{
						Debug.Log("HEAL_STAMINA.result : " + result);
						_onItemUsed.InvokeSafe(result);
						this._SetActiveItemScroll(true);
					};
					if (_itemUseinterface != null)
					{
						_itemUseinterface.Open();
					}
				}
				else
				{
					_itemUseinterface.ShowCantUsePopup();
				}
				break;
			}
			case GameEnum.ItemCategory.HEAL_BP:
			{
				_itemUseinterface = _GetItemInterface<HealBPItemUse>();

				if (_itemUseinterface.CanUseItem())
				{
					_itemUseinterface.Create(new ItemUseInterfaceSetting(_parent, itemInfo));
					_itemUseinterface.OnOpen = () =>
					{
						this._SetActiveItemScroll(false);
					};
					_itemUseinterface.OnClose = () =>
					{
						this._SetActiveItemScroll(true);
					};
					_itemUseinterface.OnUse = result =>
					{
						Debug.Log("HEAL_BP.result : " + result);
						_onItemUsed.InvokeSafe(result);
						this._SetActiveItemScroll(true);
					};
					if (_itemUseinterface != null)
					{
						_itemUseinterface.Open();
					}
				}
				else
				{
					_itemUseinterface.ShowCantUsePopup();
				}
				break;
			}
			// Story keys only log an error. Any category not listed here does nothing.
			case GameEnum.ItemCategory.STORY_KEY:
			{
				Debug.LogError("STORY_KEYは初期リリースに入ってません！!");
				break;
			}
			}
		}
	}
	/// <summary>
	/// Shared setup for categories that skip the CanUseItem check: create the component, wire the
	/// scroll toggles and use handler, then open it.
	/// </summary>
	private void SetButton<T>(UserItemInfo itemInfo, Action<ItemUseInterface.UseResult> onUse) where T : ItemUseInterface
	{
		_itemUseinterface = _GetItemInterface<T>();
		_itemUseinterface.Create(new ItemUseInterfaceSetting(_parent, itemInfo));
		_itemUseinterface.OnOpen = () =>{ this._SetActiveItemScroll(false); };
		_itemUseinterface.OnClose = () =>{ this._SetActiveItemScroll(true);	};
		_itemUseinterface.OnUse = onUse;
		if (_itemUseinterface != null)
		{
			_itemUseinterface.Open();
		}
	}
	/// <summary>
	/// Reuses a component of type T already on this object, or adds one. Repeated uses of a
	/// category therefore share one instance, and its handlers are overwritten each time.
	/// </summary>
	private T _GetItemInterface<T>() where T : ItemUseInterface
	{
		var param = GetComponent<T>();
		if (param == null)
		{
			param = this.AddComponent<T>();
		}
		return param;
	}

	private void _SetActiveItemScroll(bool active)
	{
		_listDragArea.ScrollEnable = active;
	}

	/// <summary>
	/// Only one callback is kept; a new registration replaces the previous one.
	/// </summary>
	public void RegisterOnItemUsed(Action<ItemUseInterface.UseResult> onItemUsed)
	{
		this._onItemUsed = onItemUsed;
	}
}
}
