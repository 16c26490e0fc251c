/*
 * Builds the storyStartEcStory request for one ec story id and pairs it with a
 * StoryStartEcStoryResponse. The id is stored at construction and written under the ec_story_id
 * key into a new single-entry dictionary on every read of body. CreateAPI wraps both halves in one
 * ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryStartEcStoryRequest : IApiRequestMethod
    {
        private string _ec_story_id;

        public StoryStartEcStoryRequest(string ec_story_id, int seq = 0)
        {
            _ec_story_id = ec_story_id;
            sequence = seq;
        }

        public string method
        {
            get { return "storyStartEcStory"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // A null id is kept as a null value rather than omitted.
                _dictionary.Add("ec_story_id", _ec_story_id);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string ec_story_id, Action<StoryStartEcStoryResponseDto> onSuccess,
            int seq = 0)
        {
            StoryStartEcStoryRequest request = new StoryStartEcStoryRequest(ec_story_id, seq);
            StoryStartEcStoryResponse response = new StoryStartEcStoryResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
