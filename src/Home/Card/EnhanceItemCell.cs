/*
 * Renders the item rows of the enhancement list. Each virtual cell holds an item and its index,
 * and the real cell draws it and turns taps on plus, minus, max and reset into a requested
 * quantity passed to the callback. Current selections and limits are read from CardEnhanceDisplay.
 * Cells must be made through Initialize so that the callback and the display are set before any
 * tap or view update.
 */
using System;
using System.Linq;
using UnityEngine;
using Network;
using GameEnum;
using TalsaRa;


namespace Home.Card
{
    public class EnhanceItemRealCell : ListRealCellBase, ICardListCellBase
    {
        /// <summary>
        /// The bool result is not read by this cell.
        /// </summary>
        public delegate bool OnTapItemQuantityAction( UserItemInfo item, int quantity );

		[SerializeField]
		private UIWidget				container;
		[SerializeField]
		private UILabel					itemName;
		[SerializeField]
		private UILabel					userQuantity;
		[SerializeField]
		private UILabel					enhanceQuantity;
		[SerializeField]
		private EnhanceItemArrowButton 	rightButton;
		[SerializeField]
		private EnhanceItemArrowButton	leftButton;
		[SerializeField]
		private GameObject				itemParent;
		[SerializeField]
		private GameObject 				skillLevelBaroon;
		[SerializeField]
		private EnhanceItemBulkButton	bulkButton;

		private OnTapItemQuantityAction _callback;

		private DalnomexThumbnailController	itemThumb;
        private CardEnhanceDisplay		disp;
		private string					currentItemId;
		private AssetLoader				_loader;

		private EnhanceItemVirtualCell virtualCell
		{
			get
			{
				return GetVirtualCell() as EnhanceItemVirtualCell;
			}
		}

		public UIWidget cardContainer
		{
			get
			{
				return container;
			}
		}

		private void Awake()
		{
			bulkButton.SetOnClick( OnMaxButton, OnResetButton );
		}

		private void Start()
        {
			rightButton.onClick = OnPlusButton;
			leftButton.onClick = OnMinusButton;
        }

		private string GetQuantityText( int num )
		{
			return string.Format( Localize.Get( "home.card_enhance.item_quantity" ), num );
		}

		private void OnPlusButton()
		{
			OnTap( true );
		}

		private void OnMinusButton()
		{
			OnTap ( false );
		}

		/// <summary>
		/// Requests one more or one fewer than the current selection; a result below 0 or above the
		/// owned count is dropped. Owning 3 with 3 selected, plus does nothing.
		/// </summary>
		private void OnTap( bool plus )
		{
			UserItemInfo item = virtualCell.item;
			
			int quantity = disp.GetSelectedQuantity( item );
			quantity += plus ? 1 : -1;
			if( quantity < 0 || quantity > item.quantity )
				return;
			
			if( _callback != null )
			{
				_callback( item, quantity );
			}
		}
		
		/// <summary>
		/// Adds the count still needed to reach max skill or max level to the current selection and
		/// caps it at the owned count; needing 4 with 2 selected and 5 owned gives min(5, 6) = 5.
		/// </summary>
		private void OnMaxButton()
		{
			UserItemInfo item = virtualCell.item;
			
			int quantity;
			quantity = item.effect.category == ItemCategory.SKILL_LEVEL ?
				disp.GetReachMaxSkillNum( item ) : disp.GetReachMaxLevelNum( item );
			quantity += disp.GetSelectedQuantity(item); // すでに選択している分を足す
			quantity = Mathf.Min( item.quantity, quantity);
			
			if( _callback != null )
			{
				_callback( item, quantity );
			}
		}
		
		private void OnResetButton()
		{
			UserItemInfo item = virtualCell.item;
			
			if( _callback != null )
			{
				_callback( item, 0);
			}
		}
		
		public static EnhanceItemRealCell Initialize( EnhanceItemRealCell obj, CardEnhanceDisplay disp,
			OnTapItemQuantityAction callback )
		{
			var view = Instantiate( obj );
			view._callback = callback;
			view.disp = disp;
			return view;
		}
		
		/// <summary>
		/// Redraws the row for the given virtual cell; the thumbnail is created once, at size 110
		/// and depth 4, with its detail window enabled.
		/// </summary>
		protected override void UpdateCellView( ListVirtualCellBase newCellData )
        {
            var vcell = newCellData as EnhanceItemVirtualCell;

			UserItemInfo item = vcell.item;
			itemName.text = item.name;
			userQuantity.text = Utility.ConvertItemMaxQuantityText( item.quantity );
			
			if( itemThumb == null )
			{
				itemThumb = DalnomexThumbnailController.Create( itemParent, 110 );
				itemThumb.SetDepth( 4 );
				itemThumb.ActiveDetailWindow( true );
			}
			
			itemThumb.UpdateItem( item.item, null );


			int quantity = disp.GetSelectedQuantity( item );
			enhanceQuantity.text = GetQuantityText( quantity );

			// Plus is blocked when the display rejects this item type, or when the selection
			// equals 999 or the owned count.
			bool canIncrease = disp.CanSelectItemType( item ) && quantity != 999 && quantity != item.quantity;
			bool reachMaxSkill = disp.IsReachMaxSkill();
			bool reachMaxLevel = disp.IsReachMaxLevel();

			EnableMinus( quantity != 0 );
			if( item.effect.category == ItemCategory.SKILL_LEVEL )
			{
				skillLevelBaroon.SetActive( reachMaxSkill == false );
				// With plus blocked, the bulk button becomes reset if anything is selected;
				// otherwise it stays in max mode but is disabled.
				if( canIncrease == false || reachMaxSkill )
				{
					EnablePlus ( false );
					EnableBulk( quantity > 0 );
					bulkButton.SetMode( quantity == 0 ? EnhanceItemBulkButton.ButtonMode.MAX : EnhanceItemBulkButton.ButtonMode.RESET );
				}
				else
				{
					EnablePlus( true );
					EnableBulk( true );
					bulkButton.SetMode( EnhanceItemBulkButton.ButtonMode.MAX );
				}
			}
			// Same rules for exp items, using the level cap instead of the skill cap; items of
			// other categories leave plus and bulk unchanged.
			if( item.effect.category == ItemCategory.CARD_EXP )
			{
				skillLevelBaroon.SetActive( false );
				if( canIncrease == false || reachMaxLevel )
				{
					EnablePlus ( false );
					EnableBulk( quantity > 0 );
					bulkButton.SetMode( quantity == 0 ? EnhanceItemBulkButton.ButtonMode.MAX : EnhanceItemBulkButton.ButtonMode.RESET );
				}
				else
				{
					EnablePlus( true );
					EnableBulk( true );
					bulkButton.SetMode( EnhanceItemBulkButton.ButtonMode.MAX );
				}
			}
		}


		public void EnablePlus( bool enable )
		{
			if( enable )
			{
				rightButton.Enabled();
				rightButton.widget.alpha = 1.0f;
			} else {
				rightButton.Disable();
				rightButton.widget.alpha = 0.3f;
			}
		}
		
		public void EnableMinus( bool enable )
		{
			if( enable )
			{
				leftButton.Enabled();
				leftButton.widget.alpha = 1.0f;
			} else {
				leftButton.Disable();
				leftButton.widget.alpha = 0.3f;
			}
		}

		public void EnableBulk( bool enable )
		{
			bulkButton.SetActive( enable );
		}
    }
    
    
    /// <summary>
    /// Holds the row index and item that a real cell reads when it draws the row.
    /// </summary>
    public class EnhanceItemVirtualCell  : ListVirtualCellBase
    {
        public UserItemInfo item { get; private set; }
        public EnhanceItemVirtualCell( int i, UserItemInfo item)
        {
            this.Index = i;
            this.item = item;
        }
    }
}
