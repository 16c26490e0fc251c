/*
 * Builds the parameterless storyCheckBirthday request and uses CreateAPI to pair it with a
 * StoryCheckBirthdayResponse. Only the sequence number differs between instances.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryCheckBirthdayRequest : IApiRequestMethod
    {
        public StoryCheckBirthdayRequest(int seq = 0)
        {
            sequence = seq;
        }

        public string method
        {
            get { return "storyCheckBirthday"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                // body is an empty but non-null dictionary, created anew on each read, so readers
                // can enumerate it without a null check.
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<StoryCheckBirthdayResponseDto> onSuccess, int seq = 0)
        {
            StoryCheckBirthdayRequest request = new StoryCheckBirthdayRequest(seq);
            StoryCheckBirthdayResponse response = new StoryCheckBirthdayResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
