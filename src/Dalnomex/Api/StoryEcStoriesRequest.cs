/*
 * Builds the parameterless storyEcStories request and uses CreateAPI to pair it with a
 * StoryEcStoriesResponse. Each instance differs only by its sequence number.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryEcStoriesRequest : IApiRequestMethod
    {
        public StoryEcStoriesRequest(int seq = 0)
        {
            sequence = seq;
        }

        public string method
        {
            get { return "storyEcStories"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                // An empty, non-null dictionary is returned, and a fresh one is made on each read.
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryEcStoriesResponseDto> onSuccess, int seq = 0)
        {
            StoryEcStoriesRequest request = new StoryEcStoriesRequest(seq);
            StoryEcStoriesResponse response = new StoryEcStoriesResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
