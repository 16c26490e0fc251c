/*
 * Builds the storyStartCharacter request for one character story id and pairs it with a
 * StoryStartCharacterResponse. The id is held from construction and becomes the single
 * character_id-style entry, keyed character_story_id, of a fresh dictionary on each read of body.
 * CreateAPI passes the caller's callback to the response half and returns both in one ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryStartCharacterRequest : IApiRequestMethod
    {
        private string _character_story_id;

        public StoryStartCharacterRequest(string character_story_id, int seq = 0)
        {
            _character_story_id = character_story_id;
            sequence = seq;
        }

        public string method
        {
            get { return "storyStartCharacter"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // A null id is kept as a null value under its key.
                _dictionary.Add("character_story_id", _character_story_id);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string character_story_id,
            Action<StoryStartCharacterResponseDto> onSuccess, int seq = 0)
        {
            StoryStartCharacterRequest request = new StoryStartCharacterRequest(character_story_id, seq);
            StoryStartCharacterResponse response = new StoryStartCharacterResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
