/*
 * Builds the "abilitySet" call for one character. The character_id string and a list of position
 * and ability-id entries are stored, then emitted by body as "character_id" and "abilities".
 * CreateAPI bundles the request with an AbilitySetResponse so the abilitySet part of the reply
 * reaches the caller.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilitySetRequest : IApiRequestMethod
	{
        // Members
        //string 캐릭터
        string _character_id;
        List<Dalnomex.Api.AbilitySetAbilitiesDto> _abilities;
        // Constructor
        public AbilitySetRequest(
            //string 캐릭터
            string character_id
,
            List<Dalnomex.Api.AbilitySetAbilitiesDto> abilities
,int seq = 0)
        {
            _character_id = character_id;
            _abilities = abilities;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "abilitySet";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// The abilities list is placed in the dictionary as the same instance the caller passed.
        /// An empty list is sent as empty, and a null one is sent as a null value.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("character_id", _character_id);
                body.Add("abilities", _abilities);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //string 캐릭터
            string character_id
,
            List<Dalnomex.Api.AbilitySetAbilitiesDto> abilities
			, Action<AbilitySetResponseDto> onSuccess, int seq = 0)
		{
			var request = new AbilitySetRequest(
                    //캐릭터
                    character_id
,
                    //능력편성목록
                    abilities
				, seq);
			var response = new AbilitySetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
