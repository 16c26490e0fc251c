/*
 * Parents a button under one of a serialized list of anchor transforms chosen by index, and
 * reports an anchor's world position. RegisterButton logs an error and returns false when the
 * button or list is missing, the index is out of range or the anchor slot is empty.
 * GetAnchorPosition falls back to the origin for a bad index.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0649

namespace Game
{
	public class BattleUIButtonHolder : MonoBehaviour
	{
		[SerializeField]
		private List<Transform>	_anchors;
		/// <summary>
		/// そのボタンが取りうるアンカーのポジション
		/// </summary>
		public bool RegisterButton( Component button, int index)
		{
			if( button == null || _anchors == null ) {
				Debug.LogError( "(button == null) || (_anchors == null)" );
				return false;
			}

			if( index < 0 || _anchors.Count <= index ) {
				Debug.LogError( "(index < 0) || (_anchors.Count <= index)" );
				return false;
			}

			if( _anchors [index] == null ) {
				Debug.LogError( "_anchors [index] == null" );
				return false;
			}

			var myTransform = button.transform;
			myTransform.SetParent( _anchors [index] );
			// Resetting local position and scale after SetParent snaps the button onto the anchor
			// at unit size, whatever parent or scale it had before.
			myTransform.localPosition = Vector3.zero;
			myTransform.localScale = Vector3.one;

			return true;
		}
		
		/// <summary>
		/// アンカー位置を返します.
		/// </summary>
		public Vector3 GetAnchorPosition( int index )
		{
			if (index >= 0 && index < _anchors.Count) {
				return _anchors [index].position;
			}else{
				Debug.LogError( "(index < 0) || (_anchors.Count <= index)" );
				return Vector3.zero;
			}
		}
	}
}
