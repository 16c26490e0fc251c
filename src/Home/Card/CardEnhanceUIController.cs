/*
 * Drives the visual state of the card enhancement screen through three stages: no base card, base
 * card chosen, and materials chosen, either as member cards or as items. At each stage it updates
 * tint colors, labels, the enhance button and a looping fade on the frame that prompts the next
 * pick. SetupTypeUI must run first, because the view type it stores decides which material frame
 * and which thumbnail pool the later calls use. Material thumbnails are pooled by slot: the
 * UpdateCardHolder overloads reuse existing instances, create more from contentPrefab when needed
 * and hide the rest, and DisableTask destroys them. EnhanceCardContent wraps one thumbnail that
 * shows either a card or an item with its quantity.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using Network;

namespace Home.Card
{
	public class CardEnhanceUIController : MonoBehaviour
	{
		/// <summary>
		/// Alpha given to the enhance button while it is disabled.
		/// </summary>
		private const float INACTIVE_ALPHA = 0.3f;

		[SerializeField]
		private CardEnhanceDisplay			display;
		[SerializeField]
		private CardEnhanceLevelModule 		levelModule;
		[SerializeField]
		private UILabel 					selectCardNumLabel;
		[SerializeField]
		private UIWidget 					baseHolder;
		[SerializeField]
		private UIWidget					baseFrame;
		[SerializeField]
		private UIWidget					memberMaterialFrame;
		[SerializeField]
		private UIWidget					itemMaterialFrame;
		[SerializeField]
		private UILabel						gainExpLabel;
		[SerializeField]
		private UISprite					materialToBaseSprite;
		[SerializeField]
		private GameObject					memberGroup;
		[SerializeField]
		private GameObject					itemGroup;
		[SerializeField]
		private GameObject					selectLabelGroup;
		[SerializeField]
		private DalnomexButtonBase				enhanceButton;
		[SerializeField]
		private UIWidget					selectCardHolder;
		[SerializeField]
		private UIWidget					enhanceTabRoot;
		[SerializeField]
		private UILabel						haveMemberLabel;

		/// <summary>
		/// Tinted together by SetUIColor: the base card's attribute color once a base is chosen,
		/// gray otherwise.
		/// </summary>
		[SerializeField]
		private List<UIWidget>				changeColorWidgets	= new List<UIWidget>();
		[SerializeField]
		private EnhanceCardContent 			contentPrefab;
		[SerializeField]
		private CardEnhanceSkillController 	skillController;
		[SerializeField]
		private GameObject[]				selectItemHolder;

		/// <summary>
		/// Created on the first SetBaseUI call, then reused; SetUnSelectUI hides it rather than
		/// destroying it.
		/// </summary>
		private EnhanceCardContent			baseCard;
		/// <summary>
		/// The single running fade loop; it is killed before any replacement so only one frame
		/// pulses at a time.
		/// </summary>
		private Sequence					_seq;
		/// <summary>
		/// Member thumbnails by slot index; slots beyond the current selection are hidden, not
		/// destroyed.
		/// </summary>
		private List<EnhanceCardContent>	holderCards			= new List<EnhanceCardContent>();
		/// <summary>
		/// Item thumbnails; slot k shows the item whose id is at index k of _selectedItemList.
		/// </summary>
		private List<EnhanceCardContent>	holderItems			= new List<EnhanceCardContent>();
		private readonly Color32 			UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);
		private readonly string 			NONE_TEXT = "- - -";
		private int							_enhance_card_thumb_width;
		/// <summary>
		/// Computed lazily as a tenth of the holder width, matching the 10-card limit; a width of
		/// 1000 gives 100. A cached value of zero or less is recomputed on the next read.
		/// </summary>
		private int 						ENHANCE_CARD_THUMB_WIDTH
		{
			get
			{
				if ( _enhance_card_thumb_width <= 0 )
				{
					_enhance_card_thumb_width = selectCardHolder.width / 10;
				}
				return _enhance_card_thumb_width;
			}
		}

		/// <summary>
		/// Ordered item ids whose position is the slot index in holderItems.
		/// </summary>
		private List<string>				_selectedItemList = new List<string>();
		private CardEnhanceDisplay.EnhanceType	_currentViewType;
		
		public bool isAllSkillMax
		{
			get { return skillController.isAllSkillMax; }
		}
		private UIWidget materialFrame
		{
			get
			{
				return _currentViewType == CardEnhanceDisplay.EnhanceType.ITEM ? itemMaterialFrame : memberMaterialFrame;
			}
		}

		void Start()
		{
			_enhance_card_thumb_width = 0;
		}

		/// <summary>
		/// Stores the view type and shows only the groups that belong to it; call this before the
		/// other Set methods.
		/// </summary>
		public void SetupTypeUI( CardEnhanceDisplay.EnhanceType type )
		{
			_currentViewType = type;
			itemGroup.SetActive( type == CardEnhanceDisplay.EnhanceType.ITEM );
			selectLabelGroup.SetActive( type == CardEnhanceDisplay.EnhanceType.MEMBER );
			memberGroup.SetActive( type == CardEnhanceDisplay.EnhanceType.MEMBER );
			// Dropping the old ids means item slots are assigned again from index 0, while the
			// pooled views are kept.
			_selectedItemList = new List<string>();
		}

		/// <summary>
		/// Returns to the state with no base card: it pulses the base frame to prompt a pick,
		/// resets the sub-controllers and hides every pooled material thumbnail.
		/// </summary>
		public void SetUnSelectUI ()
		{
			if( _seq != null )
			{
				_seq.Kill();
				_seq = null;
			}
			SetUIColor( UNDEFINED_ATTRIBUTE_COLOR );
			gainExpLabel.text			= NONE_TEXT;
			// Shows owned cards against the card limit, for example 87/100.
			haveMemberLabel.text		= "" + DalnomexDataManager.GetUser().GetUserCardsCount() + "/" + DalnomexDataManager.GetUser().cardLimit;
			
			selectLabelGroup.SetActive(false);
			baseFrame.gameObject.SetActive(true);
			itemMaterialFrame.gameObject.SetActive(false);
			memberMaterialFrame.gameObject.SetActive(false);
			materialToBaseSprite.gameObject.SetActive(false);
			enhanceTabRoot.gameObject.SetActive(false);
			
			SetEnhanceButtonActive(false);
			
			RegisterFadeAnimation( baseFrame );
			
			skillController.SetUp ();
			
			levelModule.Setup ();
			
			UpdateCardHolder ();

			if( baseCard != null )
				baseCard.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Applies the state where a base card is chosen but no materials are: the counters start
		/// at 0 and 0/10, and the material frame pulses to prompt material selection.
		/// </summary>
		public void SetBaseUI ( UserCardInfo userCard )
		{
			SetUIColor( GameDefine.ATTRIBUTE_COLOR[ userCard.masterCard.attribute ] );
			gainExpLabel.text			= "" + 0;
			haveMemberLabel.text		= "" + DalnomexDataManager.GetUser().GetUserCardsCount() + "/" + DalnomexDataManager.GetUser().cardLimit;

			selectCardNumLabel.text		= string.Format( "{0}/{1}", 0, 10 );
			selectCardNumLabel.color	= UNDEFINED_ATTRIBUTE_COLOR;

			baseFrame.gameObject.SetActive(false);
			materialFrame.gameObject.SetActive(true);
			materialToBaseSprite.gameObject.SetActive(true);
			enhanceTabRoot.gameObject.SetActive(true);
			
			SetEnhanceButtonActive(false);

			skillController.SetUp( userCard );
			
			RegisterFadeAnimation( materialFrame );
			
			levelModule.Setup( userCard, 0 );
			
			// No materials yet, so every slot of the active pool is hidden.
			UpdateCardHolder ();
			
			if( baseCard == null )
			{
				// First base selection only: the thumbnail sits at the holder origin in the large
				// size, a tap goes to display.SelectBaseCard and a long press goes to
				// display.LongPressCard.
				var content = Instantiate( contentPrefab );

				content.MoveParentWithLocalTransform( baseHolder.gameObject );
				content.UpdateCard( userCard );
				content.SetDepth( 5 );
				content.localPosition = Vector3.zero;
				content.SetOriginalSize();
				content.thumbButton.onClick				= display.SelectBaseCard;
				content.thumbButton.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
				// The lambda reads content.card when pressed, so later UpdateCard calls on this
				// reused view are reflected.
				content.thumbButton.onLongPress			= () => { display.LongPressCard(content.card); };

				baseCard = content;
			}
			else
			{
				baseCard.gameObject.SetActive(true);
				
				baseCard.UpdateCard( userCard );
			}
									  
		}
		
		
		/// <summary>
		/// Stops the prompt pulse and hides the material frame once materials are being picked.
		/// </summary>
		private void SetMaterialUI ()
		{
			if( _seq != null )
			{
				_seq.Kill();
				_seq = null;
			}
			materialFrame.gameObject.SetActive(false);
		}
		
		
		public void SetEnhanceButtonActive ( bool active )
		{
			if( active )
			{
				enhanceButton.enabledCollider = true;
				enhanceButton.widget.alpha = 1.0f;
			}
			else
			{
				enhanceButton.enabledCollider = false;
				enhanceButton.widget.alpha = INACTIVE_ALPHA;
			}
		}
		
		
		/// <summary>
		/// Member-material update. The enhance button is enabled when at least one card is
		/// selected, and levelModule previews the exp from display.CalcEnhanceExp.
		/// </summary>
		public void SetMaterial ( UserCardInfo userCard, List< UserCardInfo > selecteds)
		{
			SetMaterialUI();

			SetEnhanceButtonActive( selecteds.Count > 0 );
			
			int changedExp = display.CalcEnhanceExp();
			levelModule.Setup( userCard, changedExp );
			
			// At max level the label shows the first value from GetLevelMinMax minus the card's
			// exp; if that value is 5000 and exp is 4200, it shows 800.
			if( display.IsReachMaxLevel() )
			{
				var range = CardExpDefine.GetLevelMinMax( userCard.masterCard.rarity, userCard.GetCurrentMaxLevel() );
				gainExpLabel.text = "" + ( range.Item1 - userCard.exp );
			}
			else
			{
				gainExpLabel.text = "" + changedExp;
			}

			selectCardNumLabel.text = "" + selecteds.Count + "/" + 10;

			// The counter takes the attribute color only when the selection is full at 10.
			if( selecteds.Count == 10 )
			{
				selectCardNumLabel.color = GameDefine.ATTRIBUTE_COLOR[ userCard.masterCard.attribute ];
			}
			else
			{
				selectCardNumLabel.color = UNDEFINED_ATTRIBUTE_COLOR;
			}
			
			skillController.SetMaterial( selecteds );
			UpdateCardHolder ( selecteds );
		}
		
		
		/// <summary>
		/// Item-material update; unlike the member version, the button depends on the summed
		/// quantities.
		/// </summary>
		public void SetMaterial ( UserCardInfo userCard, Dictionary<UserItemInfo, int> selectItems)
		{
			SetMaterialUI();
			
			int changedExp = display.CalcEnhanceExp();
			levelModule.Setup( userCard, changedExp );
			
			
			if( display.IsReachMaxLevel() )
			{
				var range = CardExpDefine.GetLevelMinMax( userCard.masterCard.rarity, userCard.GetCurrentMaxLevel() );
				gainExpLabel.text = "" + ( range.Item1 - userCard.exp );
			}
			else
			{
				gainExpLabel.text = "" + changedExp;
			}

			// Sums the quantities, so {A:0, B:2} gives 2 and enables the button, while all zeros
			// keep it disabled.
			int selectedTotal = 0;
			foreach( int n in selectItems.Values )
			{
				selectedTotal += n;
			}
			SetEnhanceButtonActive( selectedTotal > 0 );

			skillController.SetMaterial( selectItems );
			UpdateCardHolder ( selectItems );
		}
		
		
		private void SetUIColor ( Color c )
		{
			foreach( var ui in changeColorWidgets )
				ui.color = c;
		}
		
		/// <summary>
		/// Hides every slot of the active pool from index i on; with the default of 0 it hides them
		/// all.
		/// </summary>
		private void UpdateCardHolder (int i = 0)
		{
			var list = _currentViewType == CardEnhanceDisplay.EnhanceType.ITEM ? holderItems : holderCards;
			for(; i < list.Count; i++)
				list[i].gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Fills one slot per selected card, reusing pooled views and creating new ones as needed,
		/// then hides the leftovers.
		/// </summary>
		private void UpdateCardHolder ( List< UserCardInfo > selectCards )
		{
			int i = 0;
			for ( ; i < selectCards.Count; i++ )
			{
				// True when no pooled view exists yet for index i.
				if( i + 1 > holderCards.Count )
				{
					var content = Instantiate( contentPrefab );
					content.MoveParentWithLocalTransform( selectCardHolder.gameObject );
					content.UpdateCard( selectCards[ i ] );
					content.thumbButton.onLongPress = () => { display.LongPressCard(content.card); };
					// Depth (i+1)*5+3 gives 8, 13, 18 and so on, so each later slot draws above
					// the one before it.
					content.SetDepth ( ( i + 1 ) * 5 + 3 );
					// Slot i is centered at 6 + w/2 + w*i; with w = 100, slot 2 is at x = 256.
					content.transform.localPosition = new Vector3( 6 + ((ENHANCE_CARD_THUMB_WIDTH/2) + ENHANCE_CARD_THUMB_WIDTH * i), 0.0f, 0.0f );
					
					holderCards.Add ( content );
				}
				else
				{
					holderCards[ i ].gameObject.SetActive(true);
					holderCards[ i ].UpdateCard( selectCards[ i ] );
				}
			}
			UpdateCardHolder( i );
		}

		/// <summary>
		/// Maps each selected item to a stable slot: ids no longer selected are removed first, so
		/// later ids shift down and their slots are refreshed in the second loop.
		/// </summary>
		private void UpdateCardHolder( Dictionary<UserItemInfo, int> selectItems )
		{
			// Only ids with a positive quantity count as still selected.
			List<string> sells = new List<string>();
			foreach( KeyValuePair<UserItemInfo, int> pair in selectItems )
			{
				if( pair.Value > 0 )
				{
					sells.Add( pair.Key.itemId );
				}
			}
			
			// Iterates over a copy because the original list is modified inside the loop.
			var old = new List<string>( _selectedItemList );
			foreach( var id in old )
			{
				if( sells.Contains( id ) == false )
				{
					_selectedItemList.Remove( id );
				}
			}

			foreach( var pair in selectItems )
			{
				if( _selectedItemList.Contains( pair.Key.itemId ) )
				{
					// The id's position in the list is also its slot index in holderItems.
					var index = _selectedItemList.FindIndex( ( string a ) =>
					{
						return a.Equals( pair.Key.itemId );
					} );
					holderItems[ index ].gameObject.SetActive( true );
					holderItems[ index ].UpdateItem( pair.Key, pair.Value );
				}
				else
				{
					// An item with quantity 0 that has no slot yet gets none.
					if( pair.Value == 0 )
						continue;
					// Reuses the pooled view at the next free index when one exists; otherwise it
					// creates one under the selectItemHolder entry with that index.
					if ( _selectedItemList.Count < holderItems.Count )
					{
						holderItems[ _selectedItemList.Count ].gameObject.SetActive( true );
						holderItems[ _selectedItemList.Count ].UpdateItem( pair.Key, pair.Value );
					}
					else
					{
						var view = Instantiate( contentPrefab );
						view.MoveParentWithLocalTransform( selectItemHolder[ _selectedItemList.Count ] );
						view.UpdateItem( pair.Key, pair.Value );
						view.SetDepth ( 8 );
						holderItems.Add( view );
					}
					_selectedItemList.Add( pair.Key.itemId );
				}
			}
			// Hides any pooled item views past the selected count.
			UpdateCardHolder( _selectedItemList.Count );
		}
		
		/// <summary>
		/// Destroys the base thumbnail and every pooled thumbnail, then clears both pools.
		/// </summary>
		public void DisableTask()
		{
			for (int i = 0; i < holderCards.Count; i++)
			{

				Destroy(holderCards[i].gameObject);
			}
			for (int i = 0; i < holderItems.Count; i++)
			{
				Destroy(holderItems[i].gameObject);
			}
			holderCards.Clear();
			holderItems.Clear();
			if (baseCard != null)
			{
				Destroy(baseCard.gameObject);
			}
		}
		
		/// <summary>
		/// Replaces any running fade with a new looping fade on the given widget and starts it.
		/// </summary>
		public void RegisterFadeAnimation ( UIWidget ui )
		{
			if( _seq != null )
				_seq.Kill();
			
			_seq = DalnomexCommonAnimation.LoopFadeAnim( ui );
			_seq.Play();
		}
	}
	
	/// <summary>
	/// One thumbnail slot that shows either a card or an item; the thumbnail controller is created
	/// in the small size on the first update.
	/// </summary>
	public class EnhanceCardContent : TalsaRa.MonoBehaviourExtend
	{
		private DalnomexThumbnailController thumb { get; set; }
		public UserCardInfo card { get; private set; }
		public UserItemInfo item { get; private set; }
		
		public DalnomexButtonBase	thumbButton	{ get { return thumb.button; } }


		public void SetOriginalSize()
		{
			thumb.SetSize( DalnomexThumbnailController.ThumbSize.SIZE_L );
		}

		/// <summary>
		/// Returns early when the same card id is already shown; otherwise it clears item so the
		/// slot counts as a card slot.
		/// </summary>
		public void UpdateCard( UserCardInfo card )
		{
			if( this.card != null && this.card.id == card.id ) return;
			item = null;
			if( thumb == null )
			{
				thumb = DalnomexThumbnailController.Create( gameObject, DalnomexThumbnailController.ThumbSize.SIZE_S );
			}
			thumb.UpdateCard( card );

			this.card = card;
		}

		/// <summary>
		/// Always redraws, since the quantity may have changed, and clears card so the slot counts
		/// as an item slot.
		/// </summary>
		public void UpdateItem( UserItemInfo item, int quantity )
		{
			card = null;
			if( thumb == null )
			{
				thumb = DalnomexThumbnailController.Create( gameObject, DalnomexThumbnailController.ThumbSize.SIZE_S );
			}
			ItemExtendThumbController.ExtendItemParam param = new ItemExtendThumbController.ExtendItemParam(
				ItemExtendThumbController.ItemExtendType.QUANTITY,
				quantity.ToString(),
				string.Empty );
			thumb.UpdateItem( item.itemId, param );
			this.item = item;
		}
		
		/// <summary>
		/// Has no effect until UpdateCard or UpdateItem has created the thumbnail.
		/// </summary>
		public void SetDepth( int depth )
		{
			if( thumb != null )
				thumb.SetDepth( depth );
		}

	}
}
