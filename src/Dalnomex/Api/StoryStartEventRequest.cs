/*
 * Builds the storyStartEvent request for one stage id and uses CreateAPI to pair it with a
 * StoryStartEventResponse built around the caller's callback, returning both in a single
 * ApiMethod. The stage id is held from construction until body is read.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
    public class StoryStartEventRequest : IApiRequestMethod
    {
        private string _stage_id;

        public StoryStartEventRequest(string stage_id, int seq = 0)
        {
            _stage_id = stage_id;
            sequence = seq;
        }

        public string method
        {
            get { return "storyStartEvent"; }
        }

        public int sequence { get; set; }

        public Dictionary<string, object> body
        {
            get
            {
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                // Each read yields a fresh one-entry dictionary. For example, CreateAPI("e1", cb)
                // gives stage_id "e1" with sequence 0, and a null id is stored as null.
                _dictionary.Add("stage_id", _stage_id);
                return _dictionary;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, Action<StoryStartEventResponseDto> onSuccess, int seq = 0)
        {
            StoryStartEventRequest request = new StoryStartEventRequest(stage_id, seq);
            StoryStartEventResponse response = new StoryStartEventResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }
    }
}
