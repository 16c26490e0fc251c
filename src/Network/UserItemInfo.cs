/*
 * Turns the item list response into per-item objects that read through to the response data. The
 * list class builds one UserItemInfo per entry. Each item pairs its data with effect, term and
 * optional time wrappers, or is built from a key item's status instead. The description and the
 * daily check use the master item's one-day-only flag and the game clock, but only for non-key
 * items that carry time data.
 */
using System;
using System.Collections.Generic;


namespace Network
{
	public class UserItemListInfo
	{
		private List<UserItemInfo> _list;

		public UserItemListInfo()
		{
			_list = new List<UserItemInfo>( 0 );
		}

		/// <summary>
		/// A null response or a null list both give an empty list, so callers never see a null
		/// list.
		/// </summary>
		public UserItemListInfo( Dalnomex.Api.ItemListResponseDto dto )
		{
			if ( dto != null && dto.list != null ) {
				_list = new List<UserItemInfo>( dto.list.Length );
				foreach ( var data in dto.list ) {
					_list.Add( new UserItemInfo( data ) );
				}
			}
			else {
				_list = new List<UserItemInfo>( 0 );
			}
		}

		/// <summary>
		/// Returns the internal list itself, so changes made through it also change this object.
		/// </summary>
		public List<UserItemInfo> list
		{
			get { return _list; }
		}
	}

	public class UserItemInfo
	{
		private Dalnomex.Api.ItemListListResponseData _dto;

		private UserItemEffectInfo _effect;
		private UserItemTermInfo _terms;

		private UserKeyItemInfo _key;

		/// <summary>
		/// Empty item with blank data and default effect and term wrappers; key and time stay null.
		/// </summary>
		public UserItemInfo()
		{
			_dto = new Dalnomex.Api.ItemListListResponseData();
			_effect = new UserItemEffectInfo();
			_terms = new UserItemTermInfo();
		}

		public UserItemInfo( Dalnomex.Api.ItemListListResponseData dto )
		{
			_dto = dto;
			_effect = new UserItemEffectInfo( _dto.effect );
			_terms = new UserItemTermInfo( _dto.term );
			// Time is optional; leaving it null makes description and CheckTime skip the
			// one-day-only handling.
			if ( dto.time != null ) {
				time = new UserItemTimeInfo( dto.time );
			}
		}

		/// <summary>
		/// Builds an item view from a key item by copying its id, name, quantity and description
		/// into fresh data, so the shared getters work unchanged. Effect and term stay default and
		/// time stays null. Reading key.name and key.description triggers the key item's master
		/// lookup.
		/// </summary>
		public UserItemInfo( UserKeyItemInfo keyStatus )
		{
			_dto = new Dalnomex.Api.ItemListListResponseData();
			_effect = new UserItemEffectInfo();
			_terms = new UserItemTermInfo();
			_key = keyStatus;

			_dto.item_id = keyStatus.keyItemId;
			_dto.name = keyStatus.key.name;
			_dto.quantity = keyStatus.quantity;
			_dto.description = keyStatus.key.description;
		}

		public string itemId
		{
			get { return _dto.item_id; }
		}

		/// <summary>
		/// Looked up in the master data on every access; nothing is cached here.
		/// </summary>
		public ItemInfo item
		{
			get { return DalnomexDataManager.GetMaster().GetItemInfo( itemId ); }
		}

		public string name
		{
			get { return _dto.name; }
		}

		public int quantity
		{
			get { return _dto.quantity; }
		}

		public string description
		{
			get
			{
				// Key items short-circuit before the master lookup. Only a non-key, one-day-only
				// item with time data gets the one-day text, built from its last update time,
				// appended to the description.
				if ( key != null || !item.oneDayOnly || time == null ) {
					return _dto.description;
				}
				else {
					return _dto.description + ItemHelper.CreateOneDayOnlyText( time.update );
				}
			}
		}

		public UserItemTermInfo term
		{
			get { return _terms; }
		}

		public UserItemEffectInfo effect
		{
			get { return _effect; }
		}

		public UserItemTimeInfo time { get; private set; }

		public UserKeyItemInfo key
		{
			get { return _key; }
		}

		/// <summary>
		/// True means the item is still usable today. Key items, items not flagged one-day-only and
		/// items without time data always pass; otherwise the last update time must fall on the
		/// current game day.
		/// </summary>
		public bool CheckTime()
		{
			if ( key != null || !item.oneDayOnly || time == null ) {
				return true;
			}
			else {
				return DalnomexDataManager.GetTimeInfo().IsTodayOnGame( time.update );
			}
		}
	}

	public class UserItemTermInfo
	{
		private Dalnomex.Api.ItemListListTermResponseData _dto;

		public UserItemTermInfo()
		{
			_dto = new Dalnomex.Api.ItemListListTermResponseData();
		}

		public UserItemTermInfo( Dalnomex.Api.ItemListListTermResponseData dto )
		{
			_dto = dto;
		}

		public UInt64 start
		{
			get { return _dto.start; }
		}

		public UInt64 end
		{
			get { return _dto.end; }
		}
	}

	public class UserItemEffectInfo
	{
		private Dalnomex.Api.ItemListListEffectResponseData _dto;

		public UserItemEffectInfo()
		{
			_dto = new Dalnomex.Api.ItemListListEffectResponseData();
		}

		public UserItemEffectInfo( Dalnomex.Api.ItemListListEffectResponseData dto )
		{
			_dto = dto;
		}

		public GameEnum.ItemCategory category
		{
			get { return _dto.category; }
		}

		public int rarity
		{
			get { return _dto.rarity; }
		}

		public int times
		{
			get { return _dto.times; }
		}

		public GameEnum.GachaType gachaType
		{
			get { return _dto.gacha_type; }
		}

		public int value
		{
			get { return _dto.value; }
		}
	}

	public class UserItemTimeInfo
	{
		public UserItemTimeInfo( Dalnomex.Api.ItemListListTimeResponseData data )
		{
			this.data = data;
		}

		Dalnomex.Api.ItemListListTimeResponseData data { get; set; }

		public UInt64 create
		{
			get { return data.create; }
		}

		public UInt64 update
		{
			get { return data.update; }
		}
	}
}
