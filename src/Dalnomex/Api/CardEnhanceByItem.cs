/*
 * Sets up the cardEnhanceByItem call, which mirrors the card-based enhance but sends a list of
 * item ids under the key items. The request body has the keys base and items. The response passes
 * data.cardEnhanceByItem to the callback. CreateAPI is the usual way to get the paired ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CardEnhanceByItemRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "cardEnhanceByItem"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("base", _base);
				// The caller's list object is placed in the body directly, so it must not be
				// changed after the call is created if the sent contents matter.
				m.Add("items", _items);
				return m;
			}
		}

		private string 	_base;
		private List<string> 	_items;




		public CardEnhanceByItemRequest(string @base, List<string> items, int seq = 0)
		{
			_base = @base;
			_items = items;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string @base, List<string> items, System.Action<CardEnhanceByItemResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CardEnhanceByItemRequest(@base, items, seq);
			var res = new CardEnhanceByItemResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CardEnhanceByItemResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CardEnhanceByItemResponseDto> _onSuccess;

		public CardEnhanceByItemResponse(System.Action<CardEnhanceByItemResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			// With no callback the response is ignored; when a callback is set, data must not be
			// null.
			if(_onSuccess != null)
			{
				_onSuccess(data.cardEnhanceByItem);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
