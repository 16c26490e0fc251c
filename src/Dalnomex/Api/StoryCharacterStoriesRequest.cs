/*
 * Builds the storyCharacterStories request for one character id and pairs it with a
 * StoryCharacterStoriesResponse. The id is held from construction and written as the only body
 * entry, under the character_id key, into a new dictionary each time body is read. CreateAPI
 * passes the caller's callback to the response half and returns both in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using UnityEngine;

namespace Dalnomex.Api
{
    public class StoryCharacterStoriesRequest : IApiRequestMethod
    {
        private string _character_id;

        public StoryCharacterStoriesRequest(string character_id, int seq = 0)
        {
            _character_id = character_id;
            sequence = seq;
        }

        public string method
        {
            get { return "storyCharacterStories"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                _dictionary.Add("character_id", _character_id);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, Action<StoryCharacterStoriesResponseDto> onSuccess,
            int seq = 0)
        {
            StoryCharacterStoriesRequest request = new StoryCharacterStoriesRequest(character_id, seq);
            StoryCharacterStoriesResponse response = new StoryCharacterStoriesResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
