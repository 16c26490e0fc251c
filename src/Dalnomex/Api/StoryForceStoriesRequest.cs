/*
 * Builds the storyForceStories call: CreateAPI joins a request with an always-empty body and a
 * StoryForceStoriesResponse that holds the callback, inside one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "storyForceStories"; it takes no parameters.
	/// </summary>
	public class StoryForceStoriesRequest : IApiRequestMethod
	{
		public StoryForceStoriesRequest(int seq = 0)
		{
			// seq only becomes the sequence property, 0 when omitted, and is not sent in the body.
			sequence = seq;
		}

		public string method { get { return "storyForceStories"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryForceStoriesResponseDto> onSuccess, int seq = 0)
		{
			var request = new StoryForceStoriesRequest(seq);
			var response = new StoryForceStoriesResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
