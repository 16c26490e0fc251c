/*
 * Sets up the chargePurchase call, which sends a product id and five further purchase-related
 * strings in one body. The request always writes all six keys in a fixed order. The response
 * passes data.chargePurchase to the callback. CreateAPI takes the six strings in the constructor's
 * order, and because they are all plain strings, a swapped argument will still compile.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class ChargePurchaseRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "chargePurchase"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("product_id", _product_id);
				// All six keys are always present. For example, a caller that passes null for
				// receipt_data still gets a body with receipt_data mapped to null, next to the
				// other five entries.
				m.Add("receipt_data", _receipt_data);
				m.Add("tid", _tid);
				m.Add("purchase_data", _purchase_data);
				m.Add("signature", _signature);
				m.Add("transaction_token", _transaction_token);
				return m;
			}
		}

		private string 	_product_id;
		private string 	_receipt_data;
		private string 	_tid;
		private string 	_purchase_data;
		private string 	_signature;
		private string 	_transaction_token;




		/// <summary>
		/// The parameters are positional and share the type string, so their order must match the
		/// field each one is stored into.
		/// </summary>
		public ChargePurchaseRequest(string product_id, string receipt_data, string tid, string purchase_data, string signature, string transaction_token, int seq = 0)
		{
			_product_id = product_id;
			_receipt_data = receipt_data;
			_tid = tid;
			_purchase_data = purchase_data;
			_signature = signature;
			_transaction_token = transaction_token;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string product_id, string receipt_data, string tid, string purchase_data, string signature, string transaction_token, System.Action<ChargePurchaseResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new ChargePurchaseRequest(product_id, receipt_data, tid, purchase_data, signature, transaction_token, seq);
			var res = new ChargePurchaseResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class ChargePurchaseResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<ChargePurchaseResponseDto> _onSuccess;

		public ChargePurchaseResponse(System.Action<ChargePurchaseResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.chargePurchase);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
