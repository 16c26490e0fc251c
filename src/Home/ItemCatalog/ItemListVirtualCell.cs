/*
 * Data record for one catalog row: its list index plus the item. Key items are wrapped into
 * UserItemInfo so the real cell handles both kinds alike.
 */
using Network;
using TalsaRa;

namespace Home.ItemCatalog
{
	public class ItemListVirtualCell : ListVirtualCellBase
	{
		public UserItemInfo itemInfo;

		public ItemListVirtualCell(int i, UserItemInfo itemInfo)
		{
			this.Index = i;
			this.itemInfo = itemInfo;
		}

		/// <summary>
		/// キーアイテム一覧にも対応できるように仮の場所に作成しておきました。
		/// </summary>
		public ItemListVirtualCell(int i, UserKeyItemInfo keyItemInfo)
		{
			this.Index = i;
			this.itemInfo = new UserItemInfo(keyItemInfo);
		}
	}
}
