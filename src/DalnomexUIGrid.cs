/*
 * Extends the grid layout so that, after the base class has positioned its children, their X
 * and/or Y positions can be mirrored. _SwapPosition groups children by their position on one axis
 * and sorts the distinct positions. It then swaps the outermost pairs, working inward, which
 * reverses the order of rows or columns. swapX and swapY each run a separate pass, with a getter
 * and a setter lambda for that axis.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DalnomexUIGrid : UIGrid {
	/// <summary>
	/// Positions are multiplied by this value and cast to long to make dictionary keys, so only
	/// four decimal places survive. For example, 12.34567 becomes key 123456 and is written back as
	/// 12.3456.
	/// </summary>
	const long _ThresholdRate = 10000;     // 10000 = 整数の小数点想定桁数
    
	public bool swapY;
  public bool swapX;

	protected override void ResetPosition( List<Transform> list ) {

		base.ResetPosition ( list );

      if ( swapX ) {
	   	_SwapPosition(
		  		list,
		  		childTransform => childTransform.localPosition.x,
			  	( target, newPositionX ) => this._SetLocalX ( target, newPositionX )
		  );
      }

      if ( swapY ) {
	   	_SwapPosition(
		  		list,
		  		childTransform => childTransform.localPosition.y,
			  	( target, newPositionY ) => this._SetLocalY ( target, newPositionY )
		  );
      }

   }

	protected void _SetLocalY ( Transform target, float newPositionY ) {

		var pos = target.localPosition;
		pos.y = newPositionY;
		target.localPosition = pos;
	}

	protected void _SetLocalX ( Transform target, float newPositionX ) {

		var pos = target.localPosition;
		pos.x = newPositionX;
		target.localPosition = pos;
	}

	protected virtual void _SwapPosition(
			List<Transform>		childList,
			Func<Transform, float>	positionGetter,
			Action<Transform, float>	positionUpdater
	) {
		if ( null == childList || null == positionGetter || null == positionUpdater ) {
			return;   // error
		}

		// 小数点の桁数を考慮していないので、positionGetterの戻の値は小数点 n 桁に対しキーを保持するディティクショナリは整数 / 1POW ( n )					  
		var         positionDict = new Dictionary<long, List<Transform> > ();
		int         childCount, index;
		Transform   childTrans;

		childCount = childList.Count;
		for ( index = 0; index < childCount; ++index ) {
			childTrans = childList [index];
			// Children whose quantized positions are equal share one group and move together.
			// maxPerLine only sets the initial capacity of each group's list.
			_SafeAppend ( positionDict, (long)( positionGetter ( childTrans ) * _ThresholdRate ), childTrans, maxPerLine );
		}

		// get all positions
		List<long> positionList = new List<long> ( positionDict.Keys );
		positionList.Sort ();

		int listCount = positionList.Count;
		// Example with positions 0, 100 and 200: loopCount is 1, so the group at 0 moves to 200
		// and the group at 200 moves to 0. The middle group stays in place, as it does for any odd
		// count.
		int loopCount = listCount / 2;
		int startIndex = 0;
		int lastIndex  = listCount - 1;
		for ( index = 0; index < loopCount; ++index ) {
			long key1 = positionList [startIndex + index];
			long key2 = positionList [lastIndex - index];

			float pos1 = key1 / (float)_ThresholdRate;
			float pos2 = key2 / (float)_ThresholdRate;

			List<Transform> group1 = positionDict [key1];
			List<Transform> group2 = positionDict [key2];

			int joinIndex, joinCount;

         for ( joinIndex = 0, joinCount = group1.Count; joinIndex < joinCount; ++joinIndex ) {
				positionUpdater ( group1 [joinIndex], pos2 );
			}
			for ( joinIndex = 0, joinCount = group2.Count; joinIndex < joinCount; ++joinIndex ) {
				positionUpdater ( group2 [joinIndex], pos1 );
			}
		}
   }

	protected void _SafeAppend<K, V> ( Dictionary<K, List<V>> dictionary, K key, V value, int defaultListSize = 4 ) {

		// 指定キーのリストが無ければ作り、あれば指定リストに追加
		List<V> appendTarget = null;
		dictionary.TryGetValue ( key, out appendTarget );
		if ( null == appendTarget ) {
			appendTarget = new List<V> ( defaultListSize );
			dictionary [key] = appendTarget;
		}
		appendTarget.Add ( value );
	}
}
