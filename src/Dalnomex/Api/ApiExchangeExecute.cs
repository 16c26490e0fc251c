//
// !! Generated using Dalnomex Api Generator !!
//

using System;
using System.Collections.Generic;
using JsonFx.Json;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Request for "exchangeExecute" naming an exchange, an item within it, and an amount. It is
	/// the only request in this set with a numeric body field.
	/// </summary>
	public class ExchangeExecuteRequest : IApiRequestMethod
	{
		string 	_exchange_id;
		string 	_exchange_item_id;
		/// <summary>
		/// No range check is made, so zero or negative amounts are passed through unchanged.
		/// </summary>
		int 	_amount;

		/// <summary>
		/// Parameter order is exchange_id, exchange_item_id, amount, then an optional seq that
		/// defaults to 0.
		/// </summary>
		public ExchangeExecuteRequest(string exchange_id, string exchange_item_id, int amount, int seq = 0)
		{
			_exchange_id = exchange_id;
			_exchange_item_id = exchange_item_id;
			_amount = amount;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "exchangeExecute"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Built anew per read. _amount is boxed into the object-valued dictionary, so
				// readers get a boxed int, not a string.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("exchange_id", _exchange_id);
				body.Add ("exchange_item_id", _exchange_item_id);
				body.Add ("amount", _amount);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Argument order matches the constructor, with the callback inserted before seq.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string exchange_id, string exchange_item_id, int amount, Action<ExchangeExecuteResponseDto> onSuccess, int seq = 0)
		{
			var request = new ExchangeExecuteRequest(exchange_id,exchange_item_id,amount,seq);
			var response = new ExchangeExecuteResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class ExchangeExecuteResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<ExchangeExecuteResponseDto>	_onSuccess;

		public ExchangeExecuteResponse(Action<ExchangeExecuteResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Passes data.exchangeExecute to the callback when there is one. With no callback,
			// data is never touched.
			if(_onSuccess != null){
				_onSuccess(data.exchangeExecute);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
