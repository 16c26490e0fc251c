/*
 * Builds the "abilityMultiSet" call from a list of per-character ability sets. body exposes that
 * list under "list", and CreateAPI joins the request with an AbilityMultiSetResponse into one
 * ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilityMultiSetRequest : IApiRequestMethod
	{
        // Members
        List<Dalnomex.Api.AbilityMultiSetListDto> _list;
        // Constructor
        public AbilityMultiSetRequest(
            List<Dalnomex.Api.AbilityMultiSetListDto> list
,int seq = 0)
        {
            _list = list;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "abilityMultiSet";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// The list goes into the dictionary by reference, not as a copy. Entries the caller adds
        /// or changes after construction therefore appear in every later body read.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("list", _list);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            List<Dalnomex.Api.AbilityMultiSetListDto> list
			, Action<AbilityMultiSetResponseDto> onSuccess, int seq = 0)
		{
			var request = new AbilityMultiSetRequest(
                    //해금된 능력
                    list
				, seq);
			var response = new AbilityMultiSetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
