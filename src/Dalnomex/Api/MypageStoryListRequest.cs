/*
 * Builds the mypageStoryList call for one character. The request keeps the id and writes it under
 * "character_id" in a fresh body dictionary on each read, and CreateAPI joins it with a
 * MypageStoryListResponse carrying the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "mypageStoryList", the my page stories of one character.
	/// </summary>
	public class MypageStoryListRequest : IApiRequestMethod
	{
		private string _characterId;

		public MypageStoryListRequest(string characterId, int seq = 0)
		{
			_characterId = characterId;
			sequence = seq;
		}

		public string method { get { return "mypageStoryList"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				var body = new Dictionary<string, object>();
				// A null id is sent as a null value, so the key is always present.
				body.Add("character_id", _characterId);
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string characterId, Action<MypageStoryListResponseDto> onSuccess, int seq = 0)
		{
			var request = new MypageStoryListRequest(characterId, seq);
			var response = new MypageStoryListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
