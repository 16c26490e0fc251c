/*
 * Describes the "userChangeBirthday" API call. The birthday string given to the constructor is
 * kept and put into the body under the key "birthday". CreateAPI pairs the request with a
 * UserChangeBirthdayResponse holding the success callback.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserChangeBirthdayRequestDto
	 */
	public class UserChangeBirthdayRequest : IApiRequestMethod
	{
		string _birthday;

		public UserChangeBirthdayRequest(string birthday, int seq = 0)
		{
			_birthday = birthday;
			sequence = seq;
		}
		
		public string method { get { return "userChangeBirthday"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				// The dictionary is rebuilt on every read, so edits to a returned dictionary never
				// reach the next read.
				var body = new Dictionary<string, object>();
				body.Add("birthday", _birthday);
				return body;
			}
		}
	
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string birthday, Action<UserChangeBirthdayResponseDto> onSuccess, int seq = 0) {
			var request = new UserChangeBirthdayRequest(birthday, seq);
			var response = new UserChangeBirthdayResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
