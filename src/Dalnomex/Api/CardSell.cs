/*
 * Sets up the cardSell call, which sends a list of user card ids, an integer price and a bool
 * is_sell_point. The request body always has these three keys. The response forwards data.cardSell
 * to the callback. CreateAPI takes the three values in body order, then the callback and the
 * sequence.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CardSellRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "cardSell"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// The id list is passed by reference; an empty list is sent as empty, and a null
				// list as a null value.
				m.Add("user_card_ids", _user_card_ids);
				// price is sent as given; the code checks neither its sign nor its range.
				m.Add("price", _price);
				m.Add("is_sell_point", _is_sell_point);
				return m;
			}
		}

		private List<string> 	_user_card_ids;
		private int 	_price;
		private bool 	_is_sell_point;




		public CardSellRequest(List<string> user_card_ids, int price, bool is_sell_point, int seq = 0)
		{
			_user_card_ids = user_card_ids;
			_price = price;
			_is_sell_point = is_sell_point;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(List<string> user_card_ids, int price, bool is_sell_point, System.Action<CardSellResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CardSellRequest(user_card_ids, price, is_sell_point, seq);
			var res = new CardSellResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CardSellResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CardSellResponseDto> _onSuccess;

		public CardSellResponse(System.Action<CardSellResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.cardSell);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
