/*
 * Sets up the chargeAndappRegister call, which sends one product_id. The request body contains
 * only that key, under the method name chargeAndappRegister. The response passes
 * data.chargeAndappRegister to the callback, or does nothing when the callback is null. CreateAPI
 * is the usual entry point, returning the paired ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class ChargeAndappRegisterRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "chargeAndappRegister"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// The product id is added as given, with no check for null or empty.
				m.Add("product_id", _product_id);
				return m;
			}
		}

		private string 	_product_id;




		public ChargeAndappRegisterRequest(string product_id, int seq = 0)
		{
			_product_id = product_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string product_id, System.Action<ChargeAndappRegisterResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new ChargeAndappRegisterRequest(product_id, seq);
			var res = new ChargeAndappRegisterResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class ChargeAndappRegisterResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<ChargeAndappRegisterResponseDto> _onSuccess;

		public ChargeAndappRegisterResponse(System.Action<ChargeAndappRegisterResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.chargeAndappRegister);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
