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
	/// Request for "exchangeGetCurrentItemList" with no parameters. It differs from
	/// ExchangeGetItemListRequest, which requires an exchange_id.
	/// </summary>
	public class ExchangeGetCurrentItemListRequest : IApiRequestMethod
	{
		public ExchangeGetCurrentItemListRequest(int seq = 0)
		{
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "exchangeGetCurrentItemList"; } }
		public int sequence { get;  set; }

		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				// Returns a new empty dictionary on each read, not null.
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Builds the request and its ExchangeGetCurrentItemListResponse together. seq defaults to
		/// 0.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(Action<ExchangeGetCurrentItemListResponseDto> onSuccess, int seq = 0)
		{
			var request = new ExchangeGetCurrentItemListRequest(seq);
			var response = new ExchangeGetCurrentItemListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class ExchangeGetCurrentItemListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<ExchangeGetCurrentItemListResponseDto>	_onSuccess;

		public ExchangeGetCurrentItemListResponse(Action<ExchangeGetCurrentItemListResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// Only data.exchangeGetCurrentItemList reaches the caller. A null callback makes this
			// a no-op.
			if(_onSuccess != null){
				_onSuccess(data.exchangeGetCurrentItemList);
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
