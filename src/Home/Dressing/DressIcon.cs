/*
 * A list icon for one dress entry that the user can drag out of its scroll list and drop on the
 * dressing display. OnPressPreTask records the touch x and fires onSelect. Once Update sees the
 * pointer pass the move threshold, and only while the icon has no equip marker, the icon moves
 * under the display panel and follows the pointer. OnReleasePreTask puts it back and lets the
 * display handle the drop, then fires onEquip when the result is DRESS. The select and equip
 * markers are child objects made from prefabs, and the Create and Destroy methods add or remove
 * them.
 */
using System;

using UnityEngine;

namespace Home.Dressing
{
	public class DressIcon : DalnomexButtonBase
	{
		const float	ADDITIONAL_POSITION		= 50f;
		/// <summary>
		/// Rightward pointer travel needed before a drag starts: pressing at x=200 starts the move
		/// only once x exceeds 250.
		/// </summary>
		const float	MOVE_START_DISTANCE		= 50f;
		
		[SerializeField] private		UIWidget            	_mWidget            = null;		
		[SerializeField] private		GameObject              _selectPref         = null;	
		[SerializeField] private		GameObject              _equipPref          = null;
		[SerializeField] private		UIDragScrollView        _dragScrollView     = null;	
		
		public 	Action<DressIcon>	onSelect;
		public 	Action<DressIcon>	onEquip;
		/// <summary>
		/// isDraging is true from press to release; isMoving becomes true only after the threshold
		/// is crossed, and only then does the icon follow the pointer.
		/// </summary>
		private bool				isDraging;
		private bool				isMoving;
		private bool				isSelect;
		private bool				isEquip;
		/// <summary>
		/// Saved when movement starts so the release can put the icon back where it was.
		/// </summary>
		private Vector2				_startPosition;
		private Transform       	_startParent;
		private float				_touchStartPosition;
		private DressingDisplay		_dragPanel;
		private UIScrollView		_scrollView;
		private GameObject			_select;
		private GameObject			_equip;
		
		public Network.DressInfo dressInfo { get; private set; }
		protected override bool isPressChangeColor { get { return false; } }
		
		/// <summary>
		/// SetUp must run before any drag, because Update and the release use _dragPanel.
		/// </summary>
		public void SetUp( DressingDisplay display,  Network.DressInfo dressInfo, bool isEquiped)
		{
			_dragPanel 			= display;
			this.dressInfo		= dressInfo;
			
			if ( isEquiped )
			{
				_equip	= GameObject.Instantiate		(  _equipPref );
				// Passing false keeps the prefab's local transform relative to this icon.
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
			// Cached so the release can reassign it to the drag component.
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
			if ( isMoving )
			{
				// The local position is restored while the icon is still under the panel;
				// SetParent with false then keeps it, so the icon lands at its original spot in
				// the list.
				transform.localPosition	= _startPosition;
				_dragScrollView.enabled	= true;
				
				GameEnum.DressingType type = GameEnum.DressingType.NONE;
				
				// An icon with no dress info acts as the remove entry.
				if ( dressInfo != null )
					type	= _dragPanel.DropDressIcon	( dressInfo );
				else
					type	= _dragPanel.DropRemoveIcon	();
				
				transform.SetParent		( _startParent, false );
				
				// Lets the NGUI widget find its new panel after reparenting.
				_mWidget.ParentHasChanged();
				_dragScrollView.scrollView	= _scrollView;
				
				if ( _select != null )
					_select.SetActive( true );

				if ( type == GameEnum.DressingType.DRESS && onEquip != null)
				{
					onEquip(this);
				}
					
			}
			// Cleared on every release, so a press that never crossed the threshold just ends.
			isDraging	= false;
			isMoving	= false;
		}

		private void Update()
		{
			if ( isMoving )
			{
				transform.localPosition	= TalsaRa.InputManager.position;
			}
			else if ( isDraging && _equip == null)
			{
				if ( TalsaRa.InputManager.position.x > _touchStartPosition + MOVE_START_DISTANCE )
				{
					isMoving 				= true;
					
					if ( _select != null )
						_select.SetActive( false );
					
					_startParent			= transform.parent;
					_startPosition			= transform.localPosition;

					// World position is kept so the icon does not jump, and the drag component is
					// disabled so dragging does not scroll the list.
					transform.SetParent		( _dragPanel.transform, true );

					_dragScrollView.enabled	= false;
					_mWidget.ParentHasChanged();				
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
			// Icons without dress info never get an equip marker here.
			if ( dressInfo != null )
			{
				if ( _equip == null )
				{
					_equip		= GameObject.Instantiate		(  _equipPref );
					_equip.transform.SetParent		(  transform, false );
				}
			}
		}
	}
}
