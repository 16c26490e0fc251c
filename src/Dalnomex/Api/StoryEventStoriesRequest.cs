/*
 * Builds the storyEventStories call: CreateAPI joins an empty-body request with a
 * StoryEventStoriesResponse, whose callback receives a StoryEventStoriesResponseDto, and wraps
 * both in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "storyEventStories", the player's event stories; it takes no parameters.
	/// </summary>
	public class StoryEventStoriesRequest : IApiRequestMethod
	{
		public StoryEventStoriesRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "storyEventStories"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				// The dictionary is built fresh and left empty on every read; sequence is kept
				// outside the body.
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryEventStoriesResponseDto> onSuccess, int seq = 0)
		{
			var request = new StoryEventStoriesRequest(seq);
			var response = new StoryEventStoriesResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
