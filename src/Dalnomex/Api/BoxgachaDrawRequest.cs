/*
 * Builds the "boxgachaDraw" call from a box_gacha_id string and an int draw_count, sent as body
 * keys of the same names. CreateAPI passes both values plus seq to the constructor and attaches a
 * BoxgachaDrawResponse built from onSuccess.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
    public class BoxgachaDrawRequest : IApiRequestMethod
	{
        // Members
        //string box_gacha_id
        string _box_gacha_id;
        //int draw_count
        int _draw_count;
        // Constructor
        public BoxgachaDrawRequest(
            //string box_gacha_id
            string box_gacha_id
,
            //int draw_count
            int draw_count
,int seq = 0)
        {
            _box_gacha_id = box_gacha_id;
            _draw_count = draw_count;
            sequence = seq;
        }
        public string method
        {
            get
            {
                return "boxgachaDraw";
            }
        }
        public int sequence { get; set; }
        /// <summary>
        /// The count is added as given, with no check here. For example, draw_count 10 gives
        /// {"box_gacha_id": id, "draw_count": 10}, and 0 or negative values go out unchanged.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> body
        {
            get
            {
                var body = new System.Collections.Generic.Dictionary<string, object>();
                body.Add("box_gacha_id", _box_gacha_id);
                body.Add("draw_count", _draw_count);
                return body;
            }
        }
		public static ApiMethod<DalnomexResponseDto> CreateAPI(
            //string box_gacha_id
            string box_gacha_id
,
            //int draw_count
            int draw_count
			, Action<BoxgachaDrawResponseDto> onSuccess, int seq = 0)
		{
			var request = new BoxgachaDrawRequest(
                    //box_gacha_id
                    box_gacha_id
,
                    //draw_count
                    draw_count
				, seq);
			var response = new BoxgachaDrawResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
