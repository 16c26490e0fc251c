/*
 * Builds the storyStartCard request for one card story id and pairs it with a
 * StoryStartCardResponse. The id is stored at construction and written under the card_story_id key
 * into a new single-entry dictionary whenever body is read. CreateAPI returns both halves in one
 * ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryStartCardRequest : IApiRequestMethod
    {
        private string _card_story_id;

        public StoryStartCardRequest(string card_story_id, int seq = 0)
        {
            _card_story_id = card_story_id;
            sequence = seq;
        }

        public string method
        {
            get { return "storyStartCard"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // A null id is stored as a null value rather than dropped.
                _dictionary.Add("card_story_id", _card_story_id);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string card_story_id, Action<StoryStartCardResponseDto> onSuccess,
            int seq = 0)
        {
            StoryStartCardRequest request = new StoryStartCardRequest(card_story_id, seq);
            StoryStartCardResponse response = new StoryStartCardResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
