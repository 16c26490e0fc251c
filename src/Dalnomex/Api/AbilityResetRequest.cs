/*
 * Builds the "abilityReset" call. It carries one string, sent as body["base"], plus a sequence
 * number that defaults to 0 and can still be set afterwards. CreateAPI wires it to an
 * AbilityResetResponse so the abilityReset part of the reply reaches the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityResetRequest : IApiRequestMethod
	{
        // Members
        string _base;
        // Constructor
        public AbilityResetRequest(
            //string 기초능력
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
                return "abilityReset";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Returns a fresh one-entry dictionary on each access. A null string is kept as a null
        /// value rather than dropped.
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
            //string 기초능력
            string @base
			, Action<AbilityResetResponseDto> onSuccess, int seq = 0)
		{
			var request = new AbilityResetRequest(
                    //기초능력
                    @base
				, seq);
			var response = new AbilityResetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
