/*
 * Forms the "profileGet" call for a given user_id and pairs it with ProfileGetResponse. The id is
 * kept from construction until body is read, and CreateAPI wraps the request and the response
 * around onSuccess into one ApiMethod.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    public class ProfileGetRequest : IApiRequestMethod
    {
        /// <summary>
        /// Stored as given; null or empty ids are not checked and go into the body unchanged.
        /// </summary>
        private string _user_id;
        public ProfileGetRequest(string user_id, int seq=0)
        {
            _user_id = user_id;
            sequence = seq;
        }
        public string method { get { return "profileGet"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            get
            {
                // Each read yields a new one-entry dictionary keyed "user_id"; a null id becomes a
                // null value under that key.
                var body = new Dictionary<string, object>();
                body.Add("user_id", _user_id);
                return body;
            }
        }
        public static ApiMethod<DalnomexResponseDto> CreateAPI(string user_id, Action<ProfileGetResponseDto> onSuccess, int seq=0)
        {
            var req = new ProfileGetRequest(user_id, seq);
            var res = new ProfileGetResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
