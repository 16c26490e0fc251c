/*
 * Sets up the cardEnhanceByCard call: one base card id and a list of material ids go into the
 * request body. The response forwards data.cardEnhanceByCard to the callback, and skips this when
 * the callback is null. CreateAPI joins request and response into one ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CardEnhanceByCardRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "cardEnhanceByCard"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("base", _base);
				// The list is stored and sent by reference, not copied. Items the caller adds or
				// removes before body is read are therefore included, and a null list goes in as a
				// null value.
				m.Add("materials", _materials);
				return m;
			}
		}

		private string 	_base;
		private List<string> 	_materials;




		public CardEnhanceByCardRequest(string @base, List<string> materials, int seq = 0)
		{
			_base = @base;
			_materials = materials;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string @base, List<string> materials, System.Action<CardEnhanceByCardResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CardEnhanceByCardRequest(@base, materials, seq);
			var res = new CardEnhanceByCardResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CardEnhanceByCardResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CardEnhanceByCardResponseDto> _onSuccess;

		public CardEnhanceByCardResponse(System.Action<CardEnhanceByCardResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.cardEnhanceByCard);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
