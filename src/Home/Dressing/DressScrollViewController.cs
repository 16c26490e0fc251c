/*
 * Hosts the dress cells in an NGUI grid inside a scroll view panel. SetDressIcons runs as a
 * coroutine: it parents each cell under the grid, waits until the scroll view is active, and then
 * resets the scroll and lays out the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Dressing
{
	[RequireComponent(typeof(UIScrollView), typeof(UIPanel))]
	public class DressScrollViewController : MonoBehaviour
	{
		[SerializeField]	UIGrid	_grid;

		UIScrollView	_scroll;
		UIPanel 		_panel;

		public UIPanel panel { get { return _panel; } }
		
		void Awake()
		{
			_scroll	= GetComponent< UIScrollView > ();
			_panel	= GetComponent< UIPanel > ();
		}

		public void Reset()
		{
			// Unity destroys objects at the end of the frame, so the children stay in the grid
			// until then.
			foreach ( Transform item in _grid.GetChildList() )
				UnityEngine.Object.Destroy( item.gameObject );
		}

		public IEnumerator SetDressIcons( List< DressRealCell > dressIcons )
		{
			foreach ( DressRealCell dressIcon in dressIcons )
				dressIcon.transform.SetParent( _grid.transform, false );

			// Yields one frame per check, so the layout is not done while the scroll view is
			// inactive.
			while ( !NGUITools.GetActive( _scroll ) )
			 	yield return 0;

			_scroll.ResetPosition();
			_grid.Reposition();
		}

		public void SetActive( bool active, bool tween=false )
		{
			gameObject.SetActive( active );
		}
	}
}
