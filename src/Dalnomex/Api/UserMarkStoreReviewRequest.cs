/*
 * Describes the "userMarkStoreReview" API call, which has no parameters besides the sequence
 * number. CreateAPI couples it with a UserMarkStoreReviewResponse holding the success callback in
 * one ApiMethod.
 */
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;

namespace Dalnomex.Api
{	
	/**
	 * RequestDto
	 * UserMarkStoreReviewRequestDto
	 */
	public class UserMarkStoreReviewRequest : IApiRequestMethod
	{
		public UserMarkStoreReviewRequest(int seq = 0)
		{
			sequence = seq;
		}
		
		public string method { get { return "userMarkStoreReview"; } }
		public int sequence { get; set; }
	
		public Dictionary<string, object> body 
		{
			get 
			{ 
				// The body is a new empty dictionary on every read.
				var body = new Dictionary<string, object>();
				return body;
			}
		}
	
		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<UserMarkStoreReviewResponseDto> onSuccess, int seq = 0) {
			var request = new UserMarkStoreReviewRequest(seq);
			var response = new UserMarkStoreReviewResponse(onSuccess);
			var api = new ApiMethod<DalnomexResponseDto>(request, response);
			return api;
		}
	}
}
