/*
 * Describes the parameterless "userBan" API call. CreateAPI pairs it with a UserBanResponse
 * wrapping the success callback inside an ApiMethod typed on DalnomexResponseDto.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserBanRequestDto
	 */
	public class UserBanRequest : IApiRequestMethod
	{
		public UserBanRequest(int seq = 0)
		{
			sequence = seq;
		}
		
		public string method { get { return "userBan"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				// A fresh empty dictionary is built on each read, so this call sends no fields.
				var body = new Dictionary<string, object>();
				return body;
			}
		}
	
		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserBanResponseDto> onSuccess, int seq = 0) {
			var request = new UserBanRequest(seq);
			var response = new UserBanResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
