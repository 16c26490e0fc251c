/*
 * Builds the user's VR karaoke entries from the response, copying only each entry's id, and finds
 * entries by id with a linear scan. A null response or null array gives an empty list.
 */
using System.Collections.Generic;

namespace Network
{
	public class UserVRKaraokeListInfo
	{
		List<UserVRKaraokeInfo> _list;

		public UserVRKaraokeListInfo( Dalnomex.Api.VrkaraokeGetResponseDto dto )
		{
			_list = new List<UserVRKaraokeInfo>();
			if ( dto != null && dto.vr_karaoke != null ) {
				int length = dto.vr_karaoke.Length;
				for ( int i = 0; i < length; i++ ) {
					_list.Add( new UserVRKaraokeInfo( dto.vr_karaoke[i] ) );
				}
			}
		}

		/// <summary>
		/// Returns the first entry with a matching id, or null when none matches.
		/// </summary>
		public UserVRKaraokeInfo GetUserVRKaraoke( string vrKaraokeId )
		{
			return _list.Find( ( UserVRKaraokeInfo item ) => ( item.vrKaraokeId == vrKaraokeId ) );
		}
	}

	public class UserVRKaraokeInfo
	{

		public UserVRKaraokeInfo( Dalnomex.Api.VrkaraokeGetVrKaraokeResponseData dto )
		{
			vrKaraokeId = dto.vr_karaoke_id;
		}

		public string vrKaraokeId { get; private set; }
		public int quantity { get; private set; }
	}
}
