/*
 * Builds the parameterless storyStartBirthday request and uses CreateAPI to pair it with a
 * StoryStartBirthdayResponse in one ApiMethod. Only the sequence number is configurable.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryStartBirthdayRequest : IApiRequestMethod
    {
        public StoryStartBirthdayRequest(int seq = 0)
        {
            sequence = seq;
        }

        public string method
        {
            get { return "storyStartBirthday"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                // body is always an empty, non-null dictionary, newly created on each read.
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryStartBirthdayResponseDto> onSuccess, int seq = 0)
        {
            StoryStartBirthdayRequest request = new StoryStartBirthdayRequest(seq);
            StoryStartBirthdayResponse response = new StoryStartBirthdayResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
