/*
 * Sets up the chargeCheck call, which sends one integer, price_jpy. The request packs it into a
 * one-key body. The response forwards data.chargeCheck to the callback. CreateAPI takes the price,
 * then the callback, then an optional sequence.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class ChargeCheckRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "chargeCheck"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// The int is boxed into the body as it is; zero and negative values are not
				// rejected.
				m.Add("price_jpy", _price_jpy);
				return m;
			}
		}

		private int 	_price_jpy;




		public ChargeCheckRequest(int price_jpy, int seq = 0)
		{
			_price_jpy = price_jpy;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(int price_jpy, System.Action<ChargeCheckResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new ChargeCheckRequest(price_jpy, seq);
			var res = new ChargeCheckResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class ChargeCheckResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<ChargeCheckResponseDto> _onSuccess;

		public ChargeCheckResponse(System.Action<ChargeCheckResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.chargeCheck);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
