/*
 * Describes the "userCheckInterruptedData" API call, which sends two strings, arena_token and
 * quest_token. Both come from the constructor and are written into the body under keys of the same
 * names. CreateAPI builds the request and a UserCheckInterruptedDataResponse around the success
 * callback and returns them as one ApiMethod.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserCheckInterruptedDataRequestDto
	 */
	public class UserCheckInterruptedDataRequest : IApiRequestMethod
	{
		string _arena_token;
		string _quest_token;

		public UserCheckInterruptedDataRequest(string arena_token, string quest_token, int seq = 0)
		{
			_arena_token = arena_token;
			_quest_token = quest_token;
			sequence = seq;
		}
		
		public string method { get { return "userCheckInterruptedData"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				// Both keys are always added, in this order, each time the body is read.
				var body = new Dictionary<string, object>();
				body.Add("arena_token", _arena_token);
				body.Add("quest_token", _quest_token);
				return body;
			}
		}
	
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string arena_token, string quest_token, Action<UserCheckInterruptedDataResponseDto> onSuccess, int seq = 0) {
			var request = new UserCheckInterruptedDataRequest(arena_token, quest_token, seq);
			var response = new UserCheckInterruptedDataResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
