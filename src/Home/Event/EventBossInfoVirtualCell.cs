using UnityEngine;
using TalsaRa;

namespace Home.Event
{
    /// <summary>
    /// 大ボス情報コンテンツのスクロールビュー内のセルを表すスクリプト.
    /// モデル.
    /// </summary>
    public class EventBossInfoVirtualCell : ListVirtualCellBase
	{
		/// <summary>
		/// セルのサイズ.
		/// </summary>
		protected Vector2 cellSize = new Vector2(580f, 110f);

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public EventBossInfoVirtualCell(float height)
		{
			// There is only one boss info cell, so the index is always 0.
			this.Index = 0;
			this.cellSize.y = height;
		}

		/// <summary>
		/// セルのサイズ.
		/// </summary>
		/// <value>The size of the cell.</value>
		public override Vector2 CellSize { get { return this.cellSize; } }
    }
}
