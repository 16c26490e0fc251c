/*
 * Builds the parameterless storyCheckEcForceStory request and uses CreateAPI to pair it with a
 * StoryCheckEcForceStoryResponse inside one ApiMethod. Apart from the method name, only the
 * sequence number is set.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryCheckEcForceStoryRequest : IApiRequestMethod
    {
        public StoryCheckEcForceStoryRequest(int seq = 0)
        {
            sequence = seq;
        }

        public string method
        {
            get { return "storyCheckEcForceStory"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                // The body is always an empty, non-null dictionary, and a new one is made on every
                // read.
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryCheckEcForceStoryResponseDto> onSuccess, int seq = 0)
        {
            StoryCheckEcForceStoryRequest request = new StoryCheckEcForceStoryRequest(seq);
            StoryCheckEcForceStoryResponse response = new StoryCheckEcForceStoryResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
