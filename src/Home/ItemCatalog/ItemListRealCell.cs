/*
 * Real list cell that shows one item. When the list assigns it virtual data, it loads the item or
 * key-item thumbnail, fills the name, description and quantity labels, and binds the use button to
 * the behaviour injected by the list controller. The thumbnail controller is built once in Awake
 * and reused for each item the cell shows later.
 */
using System;
using TalsaRa;
using DG.Tweening;
using GameEnum;
using Dalnomex.Api;
using UnityEngine;
using Network;


namespace Home.ItemCatalog
{
	public class ItemListRealCell : ListRealCellBase
	{
		public enum ItemListSize : int
		{
			NORMAL,
			POPUP,
		}

		private const int THUMB_DEPTH = 5;

		[SerializeField]
		private UIWidget _container;

		[SerializeField]
		private UISprite _background;

		private Action<UserItemInfo> _onItemUseBehaviour;

		[SerializeField]
		private UIWidget _thumbWidget;

		[SerializeField]
		private UILabel _nameLbl;

		[SerializeField]
		private UILabel _descriptionLbl;

		[SerializeField]
		private UILabel _totalCountLbl;

		[SerializeField]
		private DalnomexButtonBase _useBtn;


		private UserItemInfo _itemInfo;

		private Action<ItemCategory> _onSwitchDisplayBlack;
		private Action<bool> _onActiveItemScroll;

		#region thumbnail

		private DalnomexThumbnailController thumbController;

		#endregion

		public UIWidget CellBase
		{
			get
			{
				return _container;
			}
		}


		// Awake is called when the script instance is being loaded.
		void Awake()
		{
			thumbController = DalnomexThumbnailController.Create(_thumbWidget.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
			thumbController.SetDepth(THUMB_DEPTH);
			thumbController.ActiveBackground(true);
            thumbController.ActiveDetailWindow(true);
		}


		protected override void UpdateCellView(ListVirtualCellBase newCellData)
		{
			// The list feeds this cell ItemListVirtualCell data, which the cast requires; any
			// other type leaves setData null.
			var setData = newCellData as ItemListVirtualCell;

		    _itemInfo = setData.itemInfo;
		    
		    // Key items use a separate thumbnail lookup keyed by the same itemId.
		    if (_itemInfo.key != null)
		    {
                thumbController.UpdateKeyItem(_itemInfo.itemId);
		        
		    }
		    else
		    {
		        thumbController.UpdateItem(_itemInfo.itemId, null);
            }

			_nameLbl.text = _itemInfo.name;
			_descriptionLbl.text = _itemInfo.description;
			_totalCountLbl.text = Utility.ConvertItemMaxQuantityText(_itemInfo.quantity);

			// The handler reads _itemInfo when pressed, so after the cell is reassigned it acts on
			// the item now shown, not the one bound earlier.
			_useBtn.onClick = () =>
				{
					if(_onItemUseBehaviour != null)
					{
						_onItemUseBehaviour(_itemInfo);
					}
				};
		}



		/// <summary>
		/// 選択（使用・プレゼント等）を選んだ時
		/// 生成側でボタン動作内容を注入
		/// </summary>
		/// <param name="onItemUseBehaviour"></param>
		public void RegisterOnItemUseBehaviour(Action<UserItemInfo> onItemUseBehaviour)
		{
			// This replaces any earlier behaviour. With none registered, the use button does
			// nothing.
			_onItemUseBehaviour = onItemUseBehaviour;
		}

		public void ChangeTumbSize(DalnomexThumbnailController.ThumbSize thumbSize)
		{
			thumbController.SetSize(thumbSize);
		}
	}
}
