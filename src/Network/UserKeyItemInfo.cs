/*
 * Turns the key item response into a list of the user's key item holdings and resolves each
 * holding's master definition on demand. A null response or null array leaves the list empty, and
 * lookups by id scan the list in order.
 */
using System.Collections.Generic;

namespace Network
{
	public class UserKeyItemListInfo
	{
		List<UserKeyItemInfo> _list;

		public UserKeyItemListInfo()
		{
			_list = new List<UserKeyItemInfo>( 0 );
		}

		public UserKeyItemListInfo( Dalnomex.Api.UserKeyItemResponseDto dto )
		{
			_list = new List<UserKeyItemInfo>();
			if ( dto != null && dto.key_items != null ) {
				int length = dto.key_items.Length;
				for ( int i = 0; i < length; i++ ) {
					_list.Add( new UserKeyItemInfo( dto.key_items[i] ) );
				}
			}
		}

		public List<UserKeyItemInfo> list
		{
			get { return _list; }
		}

		/// <summary>
		/// Returns the first entry whose id matches, or null when none does.
		/// </summary>
		public UserKeyItemInfo GetUserKeyItem( string keyId )
		{
			return _list.Find( ( UserKeyItemInfo item ) => ( item.keyItemId == keyId ) );
		}
	}

	public class UserKeyItemInfo
	{
		private KeyItemInfo _key;

		public UserKeyItemInfo( Dalnomex.Api.UserKeyItemKeyItemsResponseData dto )
		{
			keyItemId = dto.key_item_id;
			quantity = dto.quantity;
		}

		public string keyItemId { get; private set; }
		public int quantity { get; private set; }

		/// <summary>
		/// Fetched from the master data on first access and cached; a null result is looked up
		/// again on the next access.
		/// </summary>
		public KeyItemInfo key
		{
			get
			{
				if ( _key == null ) {
					_key = DalnomexDataManager.GetMaster().GetKeyItem( keyItemId );
				}
				return _key;
			}
		}
	}
}
