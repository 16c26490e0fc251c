/*
 * Builds and holds the selection state of the gacha screen for one category, normal or arena. The
 * series list is built from master data, using the keys of the user's status dictionary for that
 * category. A banner map keyed by series id is built alongside it. The constructor and
 * ChangeGachaType rebuild both collections and then select index 0. SetGachaIndex resets the
 * recommended-card position, and SetRecommendIndex refreshes the cached card info and voice id
 * from the master, in normal mode only. Status queries and updates are passed to the
 * UserGachaListInfo given to the constructor. IncreaseGachaIndex and DecreaseGachaIndex stop at
 * the list ends; the other setters take indices as given.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;

namespace Home.Gacha
{

	/// <summary>
	/// ガチャ情報の管理
	/// Network.UserGachaListInfoから必要なデータを作成
	/// </summary>
	public class GachaDataHelper
	{
		///**************************
		/// 定義
		///**************************
		public enum SelectedType : int
		{
			NORMAL = 0,
			ARENA = 1
		}

		///**************************
		/// 変数
		///**************************

		private SelectedType _gachaSelectedType;

		/// <summary>
		/// Server status passed in: its normal and arena dictionaries decide which series appear,
		/// and arena status updates are written into it.
		/// </summary>
		private UserGachaListInfo _userGachaListInfo;

		/// <summary>
		/// Master series info in the key order of the selected category's status dictionary;
		/// _gachaListIndex points into it.
		/// </summary>
		private List<GachaSeriesInfo> _gachaList = new List<GachaSeriesInfo>();

		/// <summary>
		/// Banner per series id for the selected category, rebuilt together with _gachaList.
		/// </summary>
		private Dictionary<string, UserGachaBannerInfo> _bannerList = new Dictionary<string, UserGachaBannerInfo>();

		/// <summary>
		/// _gachaList上の位置
		/// </summary>
		private int _gachaListIndex = 0;
		/// <summary>
		/// GachaSeriesInfo.recommends上の位置
		/// </summary>
		private int _recommendIndex = 0;

		/// <summary>
		/// recommendIndexが指しているカード
		/// </summary>
		private CardInfo _recommendCardInfo = null;

		/// <summary>
		/// recommendIndexが指しているボイスID
		/// </summary>
		private string _recommendVoiceId = null;

		public GachaDataHelper( UserGachaListInfo userGachaList, SelectedType type )
		{
			_gachaSelectedType = type;
			_userGachaListInfo = userGachaList;

			// The lists must be built before SetGachaIndex(0), which in normal mode reads
			// _gachaList[0] to load the first recommended card.
			_UpdateGachaList();
			_UpdateBannerList();

			SetGachaIndex( 0 );
		}

		public string SelectedGachaSeriesId
		{
			get
			{
				// With no series in the selected category, this logs an error and returns null.
				if( _gachaList.Count > 0 )
				{
					if( _gachaSelectedType == SelectedType.ARENA )
					{
						return _gachaList[_gachaListIndex].gachaSeriesId;
					}
					else
					{
						return _gachaList[_gachaListIndex].gachaSeriesId;
					}
				}
				Debug.LogError( "GachaList is null." );
				return null;
			}
		}

		public int SelectedGachaIndex
		{
			get
			{
				return _gachaListIndex;
			}
		}

		public string SelectedCardId
		{
			get
			{
				// Arena mode returns null; in normal mode the card id is read at the current
				// series and recommend positions.
				if( _gachaList.Count > 0 && _gachaSelectedType == SelectedType.NORMAL )
				{
					return _gachaList[_gachaListIndex].recommends[_recommendIndex].cardId;
				}
				return null;
			}
		}
		public CardInfo SelectedCardInfo
		{
			get
			{
				// Set only by SetRecommendIndex in normal mode, so in arena mode this logs an
				// error and returns null.
				if( _recommendCardInfo != null )
				{
					return _recommendCardInfo;
				}
				Debug.LogError( "RecommendCardInfo is null." );
				return null;
			}
		}

		public string SelectedCharacterId
		{
			get
			{
				if( _recommendCardInfo != null )
				{
					return _recommendCardInfo.characterId;
				}
				Debug.LogError( "RecommendCardInfo is null." );
				return null;
			}
		}

		/// <summary>
		/// Null in arena mode; it is cleared and refilled on every recommend change.
		/// </summary>
		public string RecommendVoiceId
		{
			get
			{
				return _recommendVoiceId;
			}
		}

		public int GachaCount
		{
			get
			{
				return _gachaList.Count;
			}
		}

		/// <summary>
		/// 複数カードの推薦カードか
		/// </summary>
		public bool IsRecommendMultiple
		{
			get
			{
				// True only for a normal series with two or more recommends, the same case in
				// which RotateRecommendIndex cycles.
				if( _gachaSelectedType == SelectedType.NORMAL && _gachaList != null && _gachaList[_gachaListIndex].recommends.Count > 1 )
				{
					return true;
				}
				return false;
			}
		}

		///**************************
		/// Network.UpdateDataListに必要なデータ
		///**************************


		public void UpdateArenaGachaStatus( UserArenaGachaInfo arenaStatus )
		{
			// Only the held status object is updated; _gachaList and _bannerList are not rebuilt
			// here.
			_userGachaListInfo.UpdateArenaGachaStatus( arenaStatus );
		}

		/// <summary>
		/// ガチャの選択を変更する
		/// </summary>
		public void ChangeGachaType( SelectedType type )
		{
			// Choosing the current type keeps the selection; any other type rebuilds the lists and
			// goes back to the first series.
			if( type == _gachaSelectedType )
			{
				return;
			}
			_gachaSelectedType = type;
			_UpdateGachaList();
			_UpdateBannerList();
			SetGachaIndex( 0 );
		}

		/// <summary>
		/// MasterからガチャリストInfo作成
		/// ガチャタイプに必要となるリストを作成
		/// </summary>
		private void _UpdateGachaList()
		{
			var master = DalnomexDataManager.GetMaster();

			// Cleared first so that switching type replaces the list instead of appending to it.
			_gachaList.Clear();

			// タイプに合わせてマスターからガチャ一覧生成
			if( _gachaSelectedType == SelectedType.NORMAL )
			{
				// マスターのリストは違うかもしれないので、ステータスから参照する
				foreach( var key in _userGachaListInfo.normal.Keys )
				{
					// One master lookup per status key, so list positions follow the dictionary's
					// key enumeration.
					_gachaList.Add( master.GetGachaSeriesInfo( key ) );
				}
			}
			else
			{
				foreach( var key in _userGachaListInfo.arena.Keys )
				{
					_gachaList.Add( master.GetGachaSeriesInfo( key ) );
				}
			}
		}

		/// <summary>
		/// ガチャのバナー取得
		/// ゲーム側で使うとき用
		/// </summary>
		private void _UpdateBannerList()
		{
			// Dictionary.Add throws if two status entries share a gachaSeriesId.
			_bannerList.Clear();
			if( _gachaSelectedType == SelectedType.NORMAL )
			{
				foreach( var item in _userGachaListInfo.normal.Values )
				{
					_bannerList.Add( item.gachaSeriesId, item.banner );
				}
			}
			else
			{
				foreach( var item in _userGachaListInfo.arena.Values )
				{
					_bannerList.Add( item.gachaSeriesId, item.banner );
				}
			}
		}

		///**************************
		/// Setter
		///**************************


		/// <summary>
		/// 指定したガチャシリーズIDのガチャを選択
		/// </summary>
		public void SetGachaSeries( string gachaSeriesId )
		{
			// Linear search by series id; an unknown id falls back to the first series.
			int index = _gachaList.FindIndex( ( item ) =>
			{
				return item.gachaSeriesId == gachaSeriesId;
			} );
			if( index < 0 )
			{
				index = 0;
			}
			SetGachaIndex( index );
		}

		public void SetGachaIndex( int idx )
		{
			_gachaListIndex = idx;
			// Each change of series starts again at its first recommended card.
			SetRecommendIndex( 0 );
		}

		public void SetRecommendIndex( int idx )
		{
			_recommendIndex = idx;
			// Card and voice are cleared first, so arena mode leaves both null; normal mode reads
			// recommends[idx] of the current series and looks the card up in master data.
			_recommendCardInfo = null;
			_recommendVoiceId = null;
			if( _gachaSelectedType == SelectedType.NORMAL )
			{
				var cardid = _gachaList[_gachaListIndex].recommends[idx].cardId;
				_recommendCardInfo = DalnomexDataManager.GetMaster().GetCardInfo( cardid );
				_recommendVoiceId = _gachaList[_gachaListIndex].recommends[idx].voiceId;
			}

		}


		/// <summary>
		/// 現在のゲームと、API側のセリーズIDが一致しない可能性がある
		/// その為、通常ガチャは座に順番同じのものが並んでると言う事で、セリーズIDを生成する。
		/// </summary>
		public List<string> GetNormalBannerList()
		{
			List<string> gachaIds = new List<string>();
			// Ids come in _gachaList order, so position i in this result matches
			// SelectedGachaIndex i.
			foreach( var info in _gachaList )
			{
				gachaIds.Add( info.gachaSeriesId );
			}

			return gachaIds;
		}

		public List<string> GetArenaImageBannerList()
		{
			List<string> bannerIds = new List<string>();
			// Read from the arena status dictionary directly, not from _gachaList, so the result
			// does not depend on the selected type.
			foreach( var arena in _userGachaListInfo.arena.Values )
			{
				bannerIds.Add( arena.imageBanner.imagePath );
			}

			return bannerIds;
		}

		public UserGachaBannerInfo GetBannerInfo( string gachaSeriesId )
		{
			UserGachaBannerInfo banner = null;
			// TryGetValue leaves banner null when the id is not in the map.
			_bannerList.TryGetValue( gachaSeriesId, out banner );
			return banner;
		}

		/// <summary>
		/// 選択しているガチャシリーズ情報
		/// </summary>
		public GachaSeriesInfo SelectedGachaInfo()
		{
			return _gachaList[_gachaListIndex];
		}

		public UserGachaSlotInfo GetNormalSlotStatus( string slot_id, int count )
		{
			// Uses the currently selected series, not a caller-given id, and then asks that status
			// object for the slot.
			UserNormalGachaInfo gacha = _userGachaListInfo.GetNormalGachaInfo( SelectedGachaSeriesId );
			return gacha.GetSlotInfo( slot_id, count );
		}

		public UserNormalGachaInfo GetNormalGachaStatus( string gachaSeriesId )
		{
			return _userGachaListInfo.GetNormalGachaInfo( gachaSeriesId );
		}

		public UserArenaGachaInfo GetArenaGachaStatus( string gachaSeriesId )
		{
			return _userGachaListInfo.GetArenaGachaInfo( gachaSeriesId );
		}

		/// <summary>
		/// 表示しているガチャを更新する
		/// </summary>
		public bool IncreaseGachaIndex()
		{
			int newIdx = _gachaListIndex + 1;
			// Example: with 3 series at index 2, newIdx 3 is not below 3, so the call returns
			// false and the selection stays.
			if( newIdx >= _gachaList.Count )
			{
				return false;
			}

			SetGachaIndex( newIdx );
			return true;
		}

		/// <summary>
		/// 表示しているガチャを更新する
		/// </summary>
		public bool DecreaseGachaIndex()
		{
			int newIdx = _gachaListIndex - 1;
			// At index 0 the call returns false and leaves the selection unchanged.
			if( newIdx < 0 )
			{
				return false;
			}

			SetGachaIndex( newIdx );
			return true;
		}

		/// <summary>
		/// 通常ガチャ用
		/// 現在のガチャシリーズの、おすすめカードを回転させる
		/// </summary>
		public bool RotateRecommendIndex()
		{
			if( _gachaList[_gachaListIndex].recommends.Count <= 1 )
			{
				return false;
			}

			_recommendIndex++;
			// Example: with 3 recommends at index 2, the index becomes 3 and wraps to 0 before the
			// card is refreshed.
			if( _recommendIndex >= _gachaList[_gachaListIndex].recommends.Count )
			{
				_recommendIndex = 0;
			}
			SetRecommendIndex( _recommendIndex );
			return true;
		}

		public string GetNomalGachaIdByItemId( string itemId )
		{
			foreach( var gacha in _userGachaListInfo.normal.Values )
			{
				foreach( var slot in gacha.gachas )
				{
					// Only the first consumption item of each slot is compared, and itemId must be
					// non-null because its Equals is called.
					if( slot.consumptions.item != null && slot.consumptions.item.Length > 0 && itemId.Equals( slot.consumptions.item[0].item_id ) )
					{
						return gacha.gachaSeriesId;
					}
				}
			}

			// Empty string means no normal series has a slot that consumes this item first.
			return string.Empty;
		}
	}
}
