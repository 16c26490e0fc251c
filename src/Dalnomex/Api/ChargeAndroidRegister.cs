/*
 * Sets up the chargeAndroidRegister call, which has the same shape as chargeAndappRegister but a
 * different method name and response field. The request sends product_id alone. The response hands
 * data.chargeAndroidRegister to the callback. CreateAPI builds both halves with the given sequence
 * and wraps them in one ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class ChargeAndroidRegisterRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "chargeAndroidRegister"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("product_id", _product_id);
				return m;
			}
		}

		private string 	_product_id;




		public ChargeAndroidRegisterRequest(string product_id, int seq = 0)
		{
			_product_id = product_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string product_id, System.Action<ChargeAndroidRegisterResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new ChargeAndroidRegisterRequest(product_id, seq);
			var res = new ChargeAndroidRegisterResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class ChargeAndroidRegisterResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<ChargeAndroidRegisterResponseDto> _onSuccess;

		public ChargeAndroidRegisterResponse(System.Action<ChargeAndroidRegisterResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				// Only this response field is read; the other fields of the shared
				// DalnomexResponseDto are ignored here.
				_onSuccess(data.chargeAndroidRegister);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
