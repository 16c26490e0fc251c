/*
 * A dress cell in a scroll list that the user can drag onto the dressing display. SetUp shows a
 * thumbnail of the dress, or an "off" prefab when there is no dress info. Update starts a drag
 * once the pointer passes 50 units right of the press, but only for accessories or for cells that
 * are not equipped. After each reparent, the cell's own widget and every child widget are told
 * their parent changed. OnReleasePreTask always reports the result to onReleaseIcon. The result is
 * NONE unless the cell was dropped, or the cell has no dress info, in which case even a plain tap
 * asks the display to remove.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Home.Dressing
{
	public class DressRealCell : DalnomexButtonBase
	{
		const float	ADDITIONAL_POSITION		= 50f;
		const float	MOVE_START_DISTANCE		= 50f;
		/// <summary>
		/// Size passed to the thumbnail controller when it is created.
		/// </summary>
		const int	ICON_SIZE				= 105;
		
		[SerializeField] private		UIWidget            	_mWidget            = null;		
		[SerializeField] private		GameObject              _selectPref         = null;	
		[SerializeField] private		GameObject              _equipPref          = null;
		[SerializeField] private		GameObject              _offPref            = null;
		[SerializeField] private		UIDragScrollView        _dragScrollView     = null;	
		
		public 	Action<DressRealCell>					onSelect;
		/// <summary>
		/// Fired on every release with the drop result, NONE when nothing was dropped.
		/// </summary>
		public 	Action<GameEnum.DressingType, DressRealCell>	onReleaseIcon;
		private bool				isDraging;
		private bool				isMoving;
		private Vector2				_startPosition;
		private Transform       	_startParent;
		private float				_touchStartPosition;
		private DressingDisplay		_dragPanel;
		private UIScrollView		_scrollView;
		private GameObject			_select;
		private GameObject			_equip;
		
		private DalnomexThumbnailController	_thumb;
		
		public Network.DressInfo dressInfo { get; private set; }
		protected override bool isPressChangeColor { get { return false; } }
		
		public void SetUp( DressingDisplay display,  Network.DressInfo dressInfo, bool isEquiped)
		{
			_dragPanel 			= display;
			this.dressInfo		= dressInfo;

			// A null dressInfo marks the remove cell, so it shows the off prefab instead of a
			// thumbnail.
			if ( dressInfo != null )
				SetupThumb();
			else
				_SetupOffThumb();
			
			if ( isEquiped )
			{
				_equip	= GameObject.Instantiate		(  _equipPref );
				_equip.transform.SetParent		(  transform, false );
			}
		}
		
		protected override void OnAwake()
		{
			isDraging	= false;
			isMoving	= false;
		} 

		protected override void OnStart()
		{
			_scrollView	= _dragScrollView.scrollView;
		}

		protected override void OnPressPreTask()
		{
			isDraging			= true;
			_touchStartPosition	= TalsaRa.InputManager.position.x;
			
			if ( onSelect != null )
				onSelect( this );
		}

		protected override void OnReleasePreTask()
		{
			// Stays NONE for a tap on a dress cell that never started moving.
			GameEnum.DressingType type = GameEnum.DressingType.NONE;
			
			if ( isMoving )
			{
				// Restored before reparenting so that SetParent with false keeps the original
				// local position.
				transform.localPosition	= _startPosition;
				_dragScrollView.enabled	= true;
				
				if ( dressInfo != null )
					type	= _dragPanel.DropDressIcon	( dressInfo );
				else
					type	= _dragPanel.DropRemoveIcon	();
				
				Debug.Log( gameObject.name );
				transform.SetParent		( _startParent, false );
				
				_mWidget.ParentHasChanged();
				
				// Child widgets such as the thumbnail also have to find their panel again after
				// the reparent.
				List<UIWidget> widgets	= _GetChildrenWidgets();
				
				foreach ( UIWidget widget in widgets )
					widget.ParentHasChanged();
				
				_dragScrollView.scrollView	= _scrollView;
				
				if ( _select != null )
					_select.SetActive( true );
			}
			else if ( dressInfo == null )
				type	= _dragPanel.DropRemoveIcon	();
			
			isDraging	= false;
			isMoving	= false;
			
			// Called after the flags are cleared, so a handler sees the cell already at rest.
			if ( onReleaseIcon != null )
				onReleaseIcon(  type, this );
		}

		private void Update()
		{
			if ( isMoving )
			{
				transform.localPosition	= TalsaRa.InputManager.position;
			}
			else if ( isDraging )
			{
				// An equipped accessory can still be dragged, while an equipped BODY item cannot.
				// A cell without dress info drags only while it has no equip marker.
				if ( IsAcce() || !IsEquiped() )
				{
					if ( TalsaRa.InputManager.position.x > _touchStartPosition + MOVE_START_DISTANCE )
					{
						isMoving 				= true;
						
						if ( _select != null )
							_select.SetActive( false );
						
						_startParent			= transform.parent;
						_startPosition			= transform.localPosition;

						// World position is kept so the cell does not jump when it leaves the
						// list.
						transform.SetParent		( _dragPanel.transform, true );

						_dragScrollView.enabled	= false;
						_mWidget.ParentHasChanged();
						
						List<UIWidget> widgets	= _GetChildrenWidgets();
						
						foreach ( UIWidget widget in widgets )
							widget.ParentHasChanged();
					}
				}
			}
		}

		public void DestroySelect()
		{
			if ( _select != null )
			{
				GameObject.Destroy		( _select );
				_select		= null;
			}
		}
		
		public void DestroyEquip()
		{
			if ( _equip != null )
			{
				GameObject.Destroy		( _equip );
				_equip	= null;
			}
		}
		
		public void CreateSelect()
		{
			if ( _select == null )
			{
				_select		= GameObject.Instantiate		(  _selectPref );
				_select.transform.SetParent		(  transform, false );
			}
		}
		
		public void CreateEquip()
		{
			// Cells without dress info never gain an equip marker through this method.
			if ( dressInfo != null )
			{
				if ( _equip == null )
				{
					_equip		= GameObject.Instantiate		(  _equipPref );
					_equip.transform.SetParent		(  transform, false );
				}
			}
		}
		
		protected void SetupThumb()
		{
			// The thumbnail is created only once per cell.
			if ( _thumb == null )
			{
				_thumb	= DalnomexThumbnailController.Create( gameObject, ICON_SIZE );
				_thumb.UpdateDress( dressInfo.dressId );
				// Turns off the thumbnail button's collider, leaving input to this cell.
				_thumb.button.enabledCollider = false;
			}
		}
		
		private void _SetupOffThumb()
		{
			GameObject go	= Instantiate( _offPref );
			go.transform.SetParent( transform, false );
			
			go.GetComponent< UISprite > ().depth = 1;
			
		}
		
		private List< UIWidget > _GetChildrenWidgets()
		{
			// Never returns null: when no widgets are found, the list is empty.
			UIWidget[]	widgets	= GetComponentsInChildren< UIWidget >();
			
			if ( widgets != null )
				return new List< UIWidget >( widgets );
			
			return new List< UIWidget > ();
		}
		
		
		/// <summary>
		/// Any dress type other than BODY counts, and a cell without dress info never does.
		/// </summary>
		private bool IsAcce()
		{
			if ( dressInfo == null )
				return false;
			
			return ( dressInfo.type != GameEnum.DressType.BODY );
		}
		
		public bool IsEquiped()
		{
			// Being equipped means only that the marker object exists.
			return _equip != null;
		}
	}
}
