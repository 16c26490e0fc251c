/*
 * Describes the "vrkaraokeStart" call, whose body carries one id under the "vr_karaoke_id" key;
 * CreateAPI builds this request from the id and sequence and pairs it with a
 * VrkaraokeStartResponse holding the success callback.
 */
using TalsaRa.Proteus;
using System;
using System.Collections.Generic;
namespace Dalnomex.Api
{
    public class VrkaraokeStartRequest : IApiRequestMethod
    {
        /// <summary>
        /// Stored as given with no checks, so a null or empty id reaches the body unchanged.
        /// </summary>
        private string _vr_karaoke_id;
        public VrkaraokeStartRequest(string vr_karaoke_id, int seq = default(int))
        {
            _vr_karaoke_id = vr_karaoke_id;
            sequence = seq;
        }

        public string method { get { return "vrkaraokeStart"; } }

        public int sequence { get; set; }

        public Dictionary<string, object> body {
            get {
                // Rebuilt on each read from the stored id, so every read yields a fresh dictionary
                // holding the same single entry.
                var body = new Dictionary<string, object>()
                {
                    {"vr_karaoke_id", _vr_karaoke_id},
                };
                return body;
            }
        }

        public static ApiMethod<DalnomexResponseDto> CreateAPI(string vr_karaoke_id, System.Action<VrkaraokeStartResponseDto> onSuccess, int seq = 0)
        {
            VrkaraokeStartRequest request = new VrkaraokeStartRequest(vr_karaoke_id, seq);
            VrkaraokeStartResponse response = new VrkaraokeStartResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(request, response);
        }

    }
}
