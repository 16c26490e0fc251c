/*
 * Describes the "userChangeOption" API call, whose body holds one entry, "notice", set to the
 * UserChangeOptionNoticeDto passed at construction. CreateAPI wraps this request with a
 * UserChangeOptionResponse carrying the success callback.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserChangeOptionRequestDto
	 */
	public class UserChangeOptionRequest : IApiRequestMethod
	{
		UserChangeOptionNoticeDto _notice;

		public UserChangeOptionRequest(UserChangeOptionNoticeDto notice, int seq = 0)
		{
			_notice = notice;
			sequence = seq;
		}
		
		public string method { get { return "userChangeOption"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				var body = new Dictionary<string, object>();
				// The notice is stored as one value rather than expanded into separate keys, so
				// how it becomes wire data rests with whatever consumes the body.
				body.Add("notice", _notice);
				return body;
			}
		}
	
		public static ApiMethod<DalnomexResponseDto> CreateAPI(UserChangeOptionNoticeDto notice, Action<UserChangeOptionResponseDto> onSuccess, int seq = 0) {
			var request = new UserChangeOptionRequest(notice, seq);
			var response = new UserChangeOptionResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
