/*
 * Builds the storyStartChoice request from a choice story id and a choice id, and pairs it with a
 * StoryStartChoiceResponse. Both strings are held from construction and become the two entries of
 * a new dictionary each time body is read. CreateAPI returns the request and the response together
 * in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryStartChoiceRequest : IApiRequestMethod
    {
        private string _choice_story_id;
        private string _choice_id;

        public StoryStartChoiceRequest(string choice_story_id, string choice_id, int seq = 0)
        {
            _choice_story_id = choice_story_id;
            _choice_id = choice_id;
            sequence = seq;
        }

        public string method
        {
            get { return "storyStartChoice"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // The keys are fixed and distinct, so Add cannot hit a duplicate. For example,
                // CreateAPI("s1", "c2", cb) yields choice_story_id "s1", choice_id "c2" and
                // sequence 0.
                _dictionary.Add("choice_story_id", _choice_story_id);
                _dictionary.Add("choice_id", _choice_id);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string choice_story_id, string choice_id,
            Action<StoryStartChoiceResponseDto> onSuccess, int seq = 0)
        {
            StoryStartChoiceRequest request = new StoryStartChoiceRequest(choice_story_id, choice_id, seq);
            StoryStartChoiceResponse response = new StoryStartChoiceResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
