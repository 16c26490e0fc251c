/*
 * Describes the "userChangeMessage" API call, sending the message passed at construction as the
 * single body field "message". CreateAPI bundles this request and a UserChangeMessageResponse
 * built from the success callback into one ApiMethod.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserChangeMessageRequestDto
	 */
	public class UserChangeMessageRequest : IApiRequestMethod
	{
		string _message;

		public UserChangeMessageRequest(string message, int seq = 0)
		{
			// The string is kept as given, and the body reads it back each time it is requested.
			_message = message;
			sequence = seq;
		}
		
		public string method { get { return "userChangeMessage"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				var body = new Dictionary<string, object>();
				body.Add("message", _message);
				return body;
			}
		}
	
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string message, Action<UserChangeMessageResponseDto> onSuccess, int seq = 0) {
			var request = new UserChangeMessageRequest(message, seq);
			var response = new UserChangeMessageResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
