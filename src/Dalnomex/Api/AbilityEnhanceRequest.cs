/*
 * Builds the "abilityEnhance" call. The constructor stores one string and a sequence number. body
 * turns that string into a single "base" entry. CreateAPI pairs the request with an
 * AbilityEnhanceResponse, so the caller's callback receives the matching part of the reply.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityEnhanceRequest : IApiRequestMethod
	{
        // Members
        string _base;
        // Constructor
        public AbilityEnhanceRequest(
            //string 획득능력
            string @base
,int seq = 0)
        {
            _base = @base;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "abilityEnhance";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// A new dictionary is built on each read, so a caller can change the returned one without
        /// touching this request. A null _base is still added under "base".
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("base", _base);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //string 획득능력
            string @base
			, Action<AbilityEnhanceResponseDto> onSuccess, int seq = 0)
		{
			var request = new AbilityEnhanceRequest(
                    //획득능력
                    @base
				, seq);
			var response = new AbilityEnhanceResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
