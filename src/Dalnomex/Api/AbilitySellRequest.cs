/*
 * Builds the "abilitySell" call from a list of user_ability_id strings and an int price. Both are
 * kept unchanged until body packs them as "user_ability_ids" and "price". CreateAPI creates the
 * request and an AbilitySellResponse together, so one ApiMethod carries both the outgoing data and
 * the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class AbilitySellRequest : IApiRequestMethod
	{
        // Members
        //List<string> user_ability_id list
        List<string> _user_ability_ids;
        //int 가격
        int _price;
        // Constructor
        public AbilitySellRequest(
            //List<string> user_ability_id list
            List<string> user_ability_ids
,
            //int 가격
            int price
,int seq = 0)
        {
            _user_ability_ids = user_ability_ids;
            _price = price;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "abilitySell";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// Both keys are added on every read. The list is the caller's own instance, so ids
        /// ["a","b"] with price 100 give a body holding that same list and the boxed 100.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("user_ability_ids", _user_ability_ids);
                body.Add("price", _price);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //List<string> user_ability_id list
            List<string> user_ability_ids
,
            //int 가격
            int price
			, Action<AbilitySellResponseDto> onSuccess, int seq = 0)
		{
			var request = new AbilitySellRequest(
                    //user_ability_id
                    user_ability_ids
,
                    //가격
                    price
				, seq);
			var response = new AbilitySellResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
