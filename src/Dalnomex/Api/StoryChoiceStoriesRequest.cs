/*
 * Builds the storyChoiceStories call: CreateAPI joins a request with no body entries and a
 * StoryChoiceStoriesResponse that holds the callback, inside one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "storyChoiceStories"; it takes no parameters.
	/// </summary>
	public class StoryChoiceStoriesRequest : IApiRequestMethod
	{
		public StoryChoiceStoriesRequest(int seq = 0)
		{
			sequence = seq;
		}

		public string method { get { return "storyChoiceStories"; } }
		public int sequence { get; set; }

		public Dictionary<string, object> body
		{
			// A new empty dictionary is made on each read, so no body is shared between calls.
			get { return new Dictionary<string, object>(); }
		}

		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryChoiceStoriesResponseDto> onSuccess, int seq = 0)
		{
			var request = new StoryChoiceStoriesRequest(seq);
			var response = new StoryChoiceStoriesResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
