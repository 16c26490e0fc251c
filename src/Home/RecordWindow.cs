/*
 * Battle-history popup. On awake it initialises, resets the scroll view and grid, and then starts
 * a coroutine that sets up the cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	public class RecordWindow : CommonPopupWindowBase
	{
		//=========================================================================
		// フィールド
		//=========================================================================
		#region Field
		/// <summary>
		/// 対戦履歴リストリスト描画範囲
		/// </summary>
		[SerializeField]
		private UIScrollView _scrollView;

		/// <summary>
		/// リストグリッド
		/// </summary>
		[SerializeField]
		private UIGrid _grid;

		#endregion
		//=========================================================================
		// override メソッド
		//=========================================================================
		#region Method
		protected override void _OnDestroy()
		{
		}

		protected override void OnAwake()
		{
			// 初期化
			Init();

			// 該当するセルの数だけリスト作成
			CreateRecordList();

			// Cell setup runs in a coroutine so that it happens a frame after OnAwake, not during
			// it.
			StartCoroutine(StartConnection());
		}

		private IEnumerator StartConnection()
		{
			// Yielding 0 waits one frame before InitializeRecordList runs.
			yield return 0;

			// セルのセットアップ
			InitializeRecordList();
		}

		#endregion

		/// <summary>
		/// セルのセットアップ
		/// </summary>
		private void InitializeRecordList()
		{
		}

		/// <summary>
		/// 該当するセルの数だけリスト作成
		/// </summary>
		private void CreateRecordList()
		{
			// The scroll is reset before the grid repositions its children.
			_scrollView.ResetPosition();
			_grid.Reposition();
		}
	}
}
