/*
 * Builds the storyMainStories call: CreateAPI joins a request whose body has no entries with a
 * StoryMainStoriesResponse that receives the callback, and wraps both in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "storyMainStories", the player's main stories; it takes no parameters.
	/// </summary>
	public class StoryMainStoriesRequest : IApiRequestMethod
	{
		public StoryMainStoriesRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "storyMainStories"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			get
			{
				// A fresh dictionary is made per read, and nothing is ever added to it.
				var body = new Dictionary<string, object>();
				return body;
			}
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryMainStoriesResponseDto> onSuccess, int seq = 0)
		{
			var request = new StoryMainStoriesRequest(seq);
			var response = new StoryMainStoriesResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
