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
	/// Request for "exchangeGetItemList" scoped to one exchange_id. Use
	/// ExchangeGetCurrentItemListRequest instead when no exchange id is to be sent.
	/// </summary>
	public class ExchangeGetItemListRequest : IApiRequestMethod
	{
		string 	_exchange_id;

		/// <summary>
		/// The id is stored as given, with no validation. seq defaults to 0.
		/// </summary>
		public ExchangeGetItemListRequest(string exchange_id, int seq = 0)
		{
			_exchange_id = exchange_id;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "exchangeGetItemList"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// A fresh dictionary per read, holding the single key "exchange_id".
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("exchange_id", _exchange_id);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Pairs the request with an ExchangeGetItemListResponse in one ApiMethod.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string exchange_id, Action<ExchangeGetItemListResponseDto> onSuccess, int seq = 0)
		{
			var request = new ExchangeGetItemListRequest(exchange_id,seq);
			var response = new ExchangeGetItemListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class ExchangeGetItemListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<ExchangeGetItemListResponseDto>	_onSuccess;

		public ExchangeGetItemListResponse(Action<ExchangeGetItemListResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Reads data.exchangeGetItemList only when a callback exists. If data is null at that
			// point, the field read throws.
			if(_onSuccess != null){
				_onSuccess(data.exchangeGetItemList);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
