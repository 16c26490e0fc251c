/*
 * Controls the item catalog's scrolling list. It fetches the user's items and key items from the
 * server, builds virtual cells for daily key items followed by normal items, and fills a
 * ListDragArea with seven real cells. Each real cell's use button calls CreateItemUseFactory,
 * which picks an ItemUseInterface component by item category, attaches it to this object and opens
 * it, with list scrolling locked while the window is open. After a successful heal, Refresh
 * fetches and rebuilds the list; other successful uses go to the display-switch callback given to
 * Initialize. Initialize must run first, because later calls read the parent and callback it
 * stores.
 */
using System.Collections.Generic;
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Dalnomex.Api;
using Network;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.ItemCatalog
{
	public class ItemListController : MonoBehaviourExtend
	{
		/// <summary>
		/// Only seven real cell objects are instantiated per setup, however many items exist.
		/// </summary>
		private const int CELL_COUNT = 7;

		/// <summary>
		/// These margins are passed to ListAreaSizeChanger on every setup.
		/// </summary>
		private const float LIST_AREA_TOP_MARGIN = 180;
		private const float LIST_AREA_BOTTOM_MARGIN = 260;


		[SerializeField]
		private ItemListRealCell itemListRealCellPrefab;

		GameObject _parent = null;

		[SerializeField]
		private ListDragArea _listDragArea;


		private List<ListVirtualCellBase> _cells;

		private UserItemListInfo _itemListInfo;
		private UserKeyItemListInfo _keyItemListInfo;

		System.Action<UserItemInfo> _onSwitchDisplayBlack;


		/// <summary>
		/// Holds the interface opened last, and each use press replaces it. Every item-use type is
		/// a component on this same object, because _GetItemInterface adds them here.
		/// </summary>
		private ItemUseInterface		_itemUseinterface;

		public int ItemListCount
		{
			get
			{
				// Counts only normal items, since HasItemList ignores key items.
				if(HasItemList)	return _itemListInfo.list.Count;
				else			return 0;
			}
		}

		/// <summary>
		/// アイテムを1つでも持っているか(キーアイテムはカウントしない）
		/// </summary>
		/// <value><c>true</c> if has item; otherwise, <c>false</c>.</value>
		public bool HasItemList
		{
			get
			{
				if(_itemListInfo != null && _itemListInfo.list.Count > 0)	return true;
				else														return false;
			}
		}

		/// <summary>
		/// アイテム使用時アクション
		/// </summary>
		/// <value>The on item use.</value>
		public	System.Action OnItemUse { get; set; }


		/// <summary>
		/// Raised by Refresh when no normal items remain after reloading; key items alone still
		/// count as empty.
		/// </summary>
		public	System.Action OnItemEmpty { get; set; }


		public System.Collections.IEnumerator Initialize(GameObject parent, System.Action<UserItemInfo> onSwitchDisplayBlack)
		{
			_onSwitchDisplayBlack = onSwitchDisplayBlack;

			_parent = parent;

			// Initialize finishes only after the fetch and cell setup, so callers that yield on it
			// get a populated list.
			yield return StartCoroutine(RefreshSetupCoroutine());
		}

		#region api通信


		private System.Collections.IEnumerator _FetchItemList()
		{
			// The DTO callback replaces both lists even when the server returns null, storing
			// newly constructed infos instead of null so _ModuleSetup can read them.
			var connection = new ItemListConnection(
				null,
				(itemListDto, keyItemListDTO) =>
				{
					if(itemListDto != null)
					{
						_UpdateItemListInfo(new UserItemListInfo(itemListDto));
					}
					else
					{
						_UpdateItemListInfo(new UserItemListInfo());
					}

					if(keyItemListDTO != null)
					{
						_UpdateKeyItemListInfo(new UserKeyItemListInfo(keyItemListDTO));
					}
					else
					{
						_UpdateKeyItemListInfo(new UserKeyItemListInfo());
					}

					return true;
				}
			);
			yield return connection;

			// A failed fetch sends the player back to the title scene.
			if(!connection.IsSuccess)
			{
				DalnomexErrorUtility.ReturnToTitleScene();
			}
		}

		private void _UpdateItemListInfo(UserItemListInfo info)
		{
			_itemListInfo = info;
			if(_itemListInfo == null)
			{
				_itemListInfo = new UserItemListInfo();
			}
		}

		private void _UpdateKeyItemListInfo(UserKeyItemListInfo info)
		{
			_keyItemListInfo = info;
			if(_keyItemListInfo == null)
			{
				_keyItemListInfo = new UserKeyItemListInfo();
			}
		}

		#endregion



		#region setup



		private void _ModuleSetup()
		{
			// Setup runs on every refresh, so the drag area is cleared before the seven cells are
			// added again.
			_listDragArea.ListClear();

			for (int i = 0; i < CELL_COUNT; i++)
			{
				var cell = _CreateItemModule();
				cell.RegisterOnItemUseBehaviour(CreateItemUseFactory);
				_listDragArea.CellAdd(cell);
			}

			_cells = new List<ListVirtualCellBase>();
			var idx = 0;
			// Indices follow display order: daily key items take 0 to k-1, then normal items
			// continue from k. For example, 2 daily keys and 3 items give 0 and 1, then 2, 3 and
			// 4. Non-daily key items are skipped and never listed.
			for(int i = 0; i < _keyItemListInfo.list.Count; i++)
			{
				//デイリーのキーアイテムを上位にもってくる
				var item = _keyItemListInfo.list[i];
				if(item.key == null || item.key.eventType != KeyItemEventType.DAILY)
				{
					continue;
				}

				_cells.Add(new ItemListVirtualCell(idx, _keyItemListInfo.list[i]));
				idx++;
			}
			for(int i = 0; i < _itemListInfo.list.Count; i++)
			{
				_cells.Add(new ItemListVirtualCell(idx, _itemListInfo.list[i]));
				idx++;
			}

			_listDragArea.SetVirtualCellList(_cells);
			_listDragArea.SortUpdate();
			_listDragArea.SetInitialize();
		}

		private void CreateItemUseFactory(UserItemInfo itemInfo)
		{
		    // Items outside their valid time get an expiry notice and nothing opens. CheckTime
		    // runs before the null check below, so itemInfo must be non-null here.
		    if (!itemInfo.CheckTime())
		    {
		        var commonWindow = DalnomexCommonWindowBase.CreateCommonWindow(ScreenManager.GetUIRootObject());
		        commonWindow
		            .SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                    .SetTitle<DalnomexCommonWindowBase>(Localize.Get("item.one_day_only.after_day.title"))
		            .SetMessage<DalnomexCommonWindowBase>(Localize.Get("item.one_day_only.after_day.message"))
		            .AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, commonWindow.Close);
		        commonWindow.Open();
		        return;
		    }
            
            // Key items bypass the category switch and use the plain confirm flow, which routes to
            // the daily quest area on success.
            if (itemInfo != null && itemInfo.key != null)
            {
                NormalButtonAction(itemInfo);
                return;
            }

		    switch (itemInfo.effect.category)
		    {
		        case ItemCategory.GACHA_TICKET:
		            NormalButtonAction(itemInfo);
		            break;
                case ItemCategory.LIMITBREAK_MATERIAL:
                    NormalButtonAction(itemInfo);
                    break;
                // Stamina uses the shared SetButton path because it can always be used. BP below
                // is wired by hand so that a full BP bar shows the refusal popup without opening a
                // window.
                case ItemCategory.HEAL_STAMINA:
                    SetButton<HealStaminaItemUse>(itemInfo, (result) =>
                    {
                        Debug.Log("HEAL_STAMINA.result : " + result);
                        if (result != ItemUseInterface.UseResult.SUCCESS)
                        {
                            CreateWindow(Localize.Get("item_catalog.stamina_recover_failed_window.title"), Localize.Get("item_catalog.stamina_recover_failed_window.message"));
                            return;
                        }

                        // On success, listeners are notified, scrolling is unlocked, and the list
                        // is reloaded so the new quantity shows.
                        OnItemUse.InvokeSafe();
                        SetActiveItemScroll(true);
                        StartCoroutine(Refresh());
                    });
                    break;
                case ItemCategory.HEAL_BP:
			        _itemUseinterface = _GetItemInterface<HealBPItemUse>();
                    // When BP is full, no window is created and OnOpen, OnClose and OnUse keep
                    // their earlier values; only the refusal popup appears.
                    if (_itemUseinterface.CanUseItem())
                    {
                        _itemUseinterface.Create(new ItemUseInterfaceSetting(_parent, itemInfo));
                        // The callbacks are set after Create and before Open, so they apply to
                        // this opening. HealBPItemUse clears OnOpen and OnClose after they fire.
                        _itemUseinterface.OnOpen = () =>
                        {
                            SetActiveItemScroll(false);
                        };
                        _itemUseinterface.OnClose = () =>
                        {
                            SetActiveItemScroll(true);
                        };
                        _itemUseinterface.OnUse = (result) =>
                        {
                            Debug.Log("HEAL_BP.result : " + result);
                            if (result != ItemUseInterface.UseResult.SUCCESS)
                            {
                                CreateWindow(Localize.Get("item_catalog.bp_recover_failed_window.title"), Localize.Get("item_catalog.bp_recover_failed_window.message"));
                                return;
                            }

                            OnItemUse.InvokeSafe();
                            SetActiveItemScroll(true);
                            StartCoroutine(Refresh());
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
                case ItemCategory.STORY_KEY:
                    // STORY_KEY items only log an error, and nothing opens.
                    Debug.LogError("STORY_KEYは初期リリースに入ってません！!");
                    break;
                case ItemCategory.CARD_EXP:
                    NormalButtonAction(itemInfo);
                    break;
                case ItemCategory.SKILL_LEVEL:
                    NormalButtonAction(itemInfo);
                    break;
                case ItemCategory.EC_MATERIAL:
                    NormalButtonAction(itemInfo);
                    break;
                case ItemCategory.EXCHANGE_TICKET:
                    NormalButtonAction(itemInfo);
                    break;
                case ItemCategory.ABILITY_RESET:
                    NormalButtonAction(itemInfo);
                    break;
                default:
                    break;
		    }
		}

        private void NormalButtonAction(UserItemInfo itemInfo)
        {
            // Only a successful result leads to the display switch; any other result returns
            // silently.
            SetButton<NormalItemUse>(itemInfo, (useResult) =>
            {
                if (useResult != ItemUseInterface.UseResult.SUCCESS)
                {
                    return;
                }
                _onSwitchDisplayBlack(itemInfo);
            });
        }

        private void SetButton<T>(UserItemInfo itemInfo, System.Action<ItemUseInterface.UseResult> onUse) where T : ItemUseInterface
        {
            // The same component is reused across presses, so Create and the callbacks here
            // overwrite the previous item's setting and handlers.
            _itemUseinterface = _GetItemInterface<T>();

            _itemUseinterface.Create(new ItemUseInterfaceSetting(_parent, itemInfo));
            _itemUseinterface.OnOpen = () =>
            {
                SetActiveItemScroll(false);
            };
            _itemUseinterface.OnClose = () =>
            {
                SetActiveItemScroll(true);
            };
            // None of the shown interfaces clears OnUse after firing, so it stays until the next
            // assignment overwrites it.
            _itemUseinterface.OnUse = onUse;

            if (_itemUseinterface != null)
            {
                _itemUseinterface.Open();
            }
        }

        private void CreateWindow(string title, string message)
        {
            var window = DalnomexCommonWindowBase.CreateCommonWindow(transform.root.gameObject);
            window
                .SetWindowSize<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .SetTitle<DalnomexCommonWindowBase>(title)
                .SetMessage<DalnomexCommonWindowBase>(message)
                .AddButton<DalnomexCommonWindowBase>(DalnomexCommonWindowBase.ButtonType.SINGLE_OK, () =>
                {
                    // Dismissing the failure popup re-enables list scrolling as well as closing
                    // the popup.
                    SetActiveItemScroll(true);
                    window.Close();
                })
                .Open();
        }

		private T _GetItemInterface<T>() where T : ItemUseInterface
		{
			// Each item-use type lives as one component on this object: the first request adds it
			// and later requests reuse it.
			T interfaceInstance = GetComponent<T>();
			if(interfaceInstance == null)
			{
				interfaceInstance = AddComponent<T>();
			}
			return interfaceInstance;
		}


		#endregion

		private ItemListRealCell _CreateItemModule()
		{
			return Instantiate(itemListRealCellPrefab);
		}

		// 項目スクロール制御
		public void SetActiveItemScroll(bool active)
		{
			_listDragArea.ScrollEnable = active;
		}


        #region animation

		/// <summary>
		/// 出現enableアニメーション
		/// </summary>
		public void AppearListAnimation()
		{
			ActiveList(true);
			// Scrolling stays off until the fade-zoom sequence finishes, and then the appended
			// callback turns it back on.
			ActiveListScroll(false);

			// Only cells in view animate. ActiveList has already enabled every cell, so off-screen
			// cells appear without animation.
			var seq = DalnomexCommonAnimation.CommonTransition.FadeZoomIn(_GetWidgetList(false));
			seq.AppendCallback(() =>
			    {
			        ActiveListScroll(true);
			    }
			);
			seq.Play();
		}
		public void ActiveList(bool active)
		{
			var widgetList = _GetWidgetList(true);
			widgetList.ForEach(w =>
			    {
			        w.gameObject.SetActive(active);
			    }
			);
		}

		//データを更新する為にapi呼び出し
		public System.Collections.IEnumerator Refresh()
		{
            // The reload is awaited in full before the appear animation, so the animation runs on
            // the rebuilt cells.
            yield return RefreshSetupCoroutine();

		    AppearListAnimation();
		    
		    if (!HasItemList)
		    {
		        OnItemEmpty.InvokeSafe();
            }
		}

	    private System.Collections.IEnumerator RefreshSetupCoroutine()
	    {
            // セットアップする
            var changer = new ListAreaSizeChanger(LIST_AREA_TOP_MARGIN, LIST_AREA_BOTTOM_MARGIN);
            changer.ApplyTo(_listDragArea);

            yield return StartCoroutine(_FetchItemList());
            _ModuleSetup();
        }

        #endregion

		private void ActiveListScroll(bool active)
		{
			_listDragArea.ScrollEnable = active;
		}

		private List<UIWidget> _GetWidgetList(bool allWidgets = false)
		{
			List<UIWidget> widgetList = new List<UIWidget>();

			// With allWidgets, every real cell's widget is collected; otherwise only cells in
			// view, grouped by the drag object, are walked. Cells that are not ItemListRealCell
			// are skipped either way.
			if (allWidgets)
			{
				var realCellAll = _listDragArea.DragObject.GetRealCellsAll();

				foreach(var cell in realCellAll)
				{
					var itemCell = cell as ItemListRealCell;
					if(itemCell != null)
					{
						widgetList.Add(itemCell.CellBase);
					}
				}
			}
			else
			{

				var realCellList = _listDragArea.DragObject.GetRealCellsInView();

				foreach(var cells in realCellList)
				{
					//ビュー中しか処理させない
					foreach(var cell in cells)
					{
						var itemCell = cell as ItemListRealCell;
						if(itemCell != null)
						{
							widgetList.Add(itemCell.CellBase);
						}
					}
				}
			}
			return widgetList;
		}
	}
}
