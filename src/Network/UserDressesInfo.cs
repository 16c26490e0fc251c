/*
 * Keeps the user's owned dresses keyed by dress id and resolves them against master dress data on
 * request. UpdateDresses replaces the whole set, HasDress checks ownership by id, and GetDressList
 * filters the owned set by character and dress type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Network
{
	public class UserDressesInfo
	{
		private Dictionary<string, UserDressInfo> _dressList = new Dictionary<string, UserDressInfo>();

		public UserDressesInfo()
		{
		}

		public void UpdateDresses(Dalnomex.Api.UserDressResponseDto dto)
		{
			// Clearing first makes each update a full replacement, and Add throws
			// ArgumentException if one response repeats a dress id.
			_dressList.Clear();
			foreach( Dalnomex.Api.UserDressDressesResponseData dressData in dto.dresses )
			{
				_dressList.Add( dressData.dress_id, new UserDressInfo( dressData ) );
			}
		}

		public List<DressInfo> GetDressList(string characterId = null, GameEnum.DressType? dressType = null)
		{
			List<DressInfo> ret = new List<DressInfo> ();
			if (_dressList != null) {
				foreach (UserDressInfo userDressInfo in _dressList.Values) {
					if (userDressInfo == null || string.IsNullOrEmpty (userDressInfo.dressId))
						continue;
					// Entries with no master record are skipped. A null characterId or dressType
					// means that field is not filtered, so calling with no arguments returns every
					// resolvable owned dress.
					DressInfo dressInfo = DalnomexDataManager.GetMaster().GetDressInfo(userDressInfo.dressId);
					if (dressInfo == null)
						continue;
					if (characterId != null && characterId != dressInfo.characterId)
						continue;
					if (dressType != null && dressType != dressInfo.type)
						continue;
					ret.Add (dressInfo);
				}
			}
			return ret;
		}

		public bool HasDress(string dressId)
		{
			return _dressList.ContainsKey (dressId);
		}
	}

	public class UserDressInfo
	{
		public UserDressInfo( Dalnomex.Api.UserDressDressesResponseData dto )
		{
			this.dto = dto;
		}
		
		private Dalnomex.Api.UserDressDressesResponseData dto { get; set; } 

		public string dressId				{ get { return dto.dress_id; } }
	}
}
