//
// !! Generated using Dalnomex Api Generator !!
//

using System;
using JsonFx.Json;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Response handler that gives its callback only data.favoriteList out of the shared
	/// DalnomexResponseDto.
	/// </summary>
	public class FavoriteListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<FavoriteListResponseDto>	_onSuccess;

		public FavoriteListResponse(Action<FavoriteListResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// A null callback drops the result. With a callback set, a null data throws on the
			// field read.
			if(_onSuccess != null){
				_onSuccess(data.favoriteList);
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
