/*
 * Builds the "abilityUnsetAll" call, which takes no arguments besides the sequence number.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityUnsetAllRequest : IApiRequestMethod
	{
        // Constructor
        public AbilityUnsetAllRequest(
            int seq = 0)
        {
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "abilityUnsetAll";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Returns a newly created, empty dictionary on every read, since the call has no
        /// parameters.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                return body;
            }
        }
		/// <summary>
		/// Pairs the argument-free request with an AbilityUnsetAllResponse wrapping onSuccess,
		/// giving one ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
			 Action<AbilityUnsetAllResponseDto> onSuccess, int seq = 0)
		{
			var request = new AbilityUnsetAllRequest(
				seq);
			var response = new AbilityUnsetAllResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
