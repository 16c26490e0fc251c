/*
 * Describes the parameterless "vrkaraokeGet" call; CreateAPI joins this request with a
 * VrkaraokeGetResponse holding the success callback, so the returned ApiMethod carries both the
 * outgoing description and the handler for its result.
 */
using TalsaRa.Proteus;
using System;
using System.Collections.Generic;
namespace Dalnomex.Api
{
    public class VrkaraokeGetRequest : IApiRequestMethod
    {
        public VrkaraokeGetRequest(int seq = default(int))
        {
            sequence = seq;
        }

        public string method { get { return "vrkaraokeGet"; } }

        public int sequence { get; set; }

        public Dictionary<string, object> body {
            get {
                var body = new Dictionary<string, object>()
                {

                };
                return body;
            }
        }

        /// <summary>
        /// The seq default of 0 equals default(int) in the constructor, so leaving it out gives
        /// sequence 0 either way.
        /// </summary>
        public static ApiMethod<DalnomexResponseDto> CreateAPI(System.Action<VrkaraokeGetResponseDto> onSuccess, int seq = 0)
        {
            VrkaraokeGetRequest request = new VrkaraokeGetRequest(seq);
            VrkaraokeGetResponse response = new VrkaraokeGetResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }

    }
}
