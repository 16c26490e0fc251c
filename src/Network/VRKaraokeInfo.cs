/*
 * Wraps one VR karaoke master entry. Most fields read straight through to the stored response data
 * on each access. The song length and the character ids are instead wrapped or copied once, at
 * construction.
 */
using System.Collections.Generic;

namespace Network
{
	public class VRKaraokeInfo
	{
		public VRKaraokeInfo( Dalnomex.Api.VrKaraokeMasterResponseData data )
		{
			_data = data;
			songLength = new VrKaraokeSongLengthInfo( data.song_length );

			// Character ids stay null, not empty, when the data has none, so readers must check
			// for null. Otherwise the array is copied into a new list in the same order.
			if ( _data.charcter_ids != null ) {
				charcterIds = new List<string>();
				for ( int i = 0; i < _data.charcter_ids.Length; i++ ) {
					charcterIds.Add( _data.charcter_ids[i] );
				}
			}
		}

		Dalnomex.Api.VrKaraokeMasterResponseData _data { get; set; }

		public string vrKaraokeId
		{
			get { return _data.vr_karaoke_id; }
		}

		public string songTitle
		{
			get { return _data.song_title; }
		}

		public VrKaraokeSongLengthInfo songLength { get; private set; }

		public string songDetail
		{
			get { return _data.song_detail; }
		}

		public string description
		{
			get { return _data.description; }
		}

		public string jacketResourceId
		{
			get { return _data.jacket_resource_id; }
		}

		public string bgm
		{
			get { return _data.bgm; }
		}

		public List<string> charcterIds { get; private set; }

		public Dalnomex.Api.ConditionDto conditions
		{
			get { return _data.conditions; }
		}
	}

	public class VrKaraokeSongLengthInfo
	{
		/// <summary>
		/// Minutes and seconds are read as separate fields, so a song of 3:45 reads as minutes 3
		/// and seconds 45.
		/// </summary>
		public VrKaraokeSongLengthInfo( Dalnomex.Api.VrKaraokeSongLengthResponseData data )
		{
			_data = data;
		}

		Dalnomex.Api.VrKaraokeSongLengthResponseData _data { get; set; }

		public int minutes
		{
			get { return _data.minutes; }
		}

		public int seconds
		{
			get { return _data.seconds; }
		}
	}
}
