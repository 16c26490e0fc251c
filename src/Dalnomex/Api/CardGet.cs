/*
 * Sets up the cardGet call, which asks for one card by sending both a user id and a user card id.
 * The request body always holds both keys. The response hands data.cardGet to the callback.
 * CreateAPI takes the two ids, then the callback, then an optional sequence.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CardGetRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "cardGet"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// Both ids are added even when null or empty, because the dictionary accepts null
				// values and the code does no checking.
				m.Add("user_id", _user_id);
				m.Add("user_card_id", _user_card_id);
				return m;
			}
		}

		private string 	_user_id;
		private string 	_user_card_id;




		public CardGetRequest(string user_id, string user_card_id, int seq = 0)
		{
			_user_id = user_id;
			_user_card_id = user_card_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string user_id, string user_card_id, System.Action<CardGetResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CardGetRequest(user_id, user_card_id, seq);
			var res = new CardGetResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CardGetResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CardGetResponseDto> _onSuccess;

		public CardGetResponse(System.Action<CardGetResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.cardGet);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
