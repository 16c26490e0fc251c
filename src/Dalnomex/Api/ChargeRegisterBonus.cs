/*
 * Sets up the chargeRegisterBonus call, which sends a product_id and a charge_bonus_id. The
 * request body always contains both keys. The response hands data.chargeRegisterBonus to the
 * callback when one was given. CreateAPI builds and pairs both halves into one ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class ChargeRegisterBonusRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "chargeRegisterBonus"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("product_id", _product_id);
				// Both ids are strings, so passing them in the wrong order still compiles; the key
				// names follow the parameter positions.
				m.Add("charge_bonus_id", _charge_bonus_id);
				return m;
			}
		}

		private string 	_product_id;
		private string 	_charge_bonus_id;




		public ChargeRegisterBonusRequest(string product_id, string charge_bonus_id, int seq = 0)
		{
			_product_id = product_id;
			_charge_bonus_id = charge_bonus_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string product_id, string charge_bonus_id, System.Action<ChargeRegisterBonusResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new ChargeRegisterBonusRequest(product_id, charge_bonus_id, seq);
			var res = new ChargeRegisterBonusResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class ChargeRegisterBonusResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<ChargeRegisterBonusResponseDto> _onSuccess;

		public ChargeRegisterBonusResponse(System.Action<ChargeRegisterBonusResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.chargeRegisterBonus);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
