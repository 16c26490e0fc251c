/*
 * Describes the "userChangeName" API call, whose body carries the constructor's name under the key
 * "name".
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserChangeNameRequestDto
	 */
	public class UserChangeNameRequest : IApiRequestMethod
	{
		string _name;

		public UserChangeNameRequest(string name, int seq = 0)
		{
			_name = name;
			sequence = seq;
		}
		
		public string method { get { return "userChangeName"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				var body = new Dictionary<string, object>();
				body.Add("name", _name);
				return body;
			}
		}
	
		/// <summary>
		/// Callers get one ApiMethod object. The seq argument defaults to 0 and becomes the
		/// request's sequence, while onSuccess goes only to the UserChangeNameResponse.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string name, Action<UserChangeNameResponseDto> onSuccess, int seq = 0) {
			var request = new UserChangeNameRequest(name, seq);
			var response = new UserChangeNameResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
