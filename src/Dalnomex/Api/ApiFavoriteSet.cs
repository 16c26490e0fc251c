//
// !! Generated using Dalnomex Api Generator !!
//

using System;
using System.Collections.Generic;
using JsonFx.Json;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "favoriteSet" that sends a list of character ids. The list is shared by
	/// reference, so its contents at body-read time are what the body holds.
	/// </summary>
	public class FavoriteSetRequest : IApiRequestMethod
	{
		List<string>	_character_ids;

		/// <summary>
		/// An empty list is kept and sent as empty; a null list becomes a null value under
		/// "character_ids".
		/// </summary>
		public FavoriteSetRequest(List<string> character_ids, int seq = 0)
		{
			_character_ids = character_ids;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "favoriteSet"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Rebuilt per read. The list object is not copied into the dictionary.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("character_ids", _character_ids);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Binds the request to a FavoriteSetResponse. seq is optional and defaults to 0.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(List<string> character_ids, Action<FavoriteSetResponseDto> onSuccess, int seq = 0)
		{
			var request = new FavoriteSetRequest(character_ids,seq);
			var response = new FavoriteSetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class FavoriteSetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<FavoriteSetResponseDto>	_onSuccess;

		public FavoriteSetResponse(Action<FavoriteSetResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Forwards data.favoriteSet to the callback when one exists, and does nothing
			// otherwise.
			if(_onSuccess != null){
				_onSuccess(data.favoriteSet);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
