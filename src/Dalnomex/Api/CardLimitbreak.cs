/*
 * Sets up the cardLimitbreak call, which sends only a base card id. The request's body contains
 * the single key base. The response gives data.cardLimitbreak to the callback when a callback
 * exists. CreateAPI pairs request and response under one ApiMethod, using the given sequence or 0.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CardLimitbreakRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "cardLimitbreak"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// Only one key is sent; a null base is still added as a null value.
				m.Add("base", _base);
				return m;
			}
		}

		private string 	_base;




		public CardLimitbreakRequest(string @base, int seq = 0)
		{
			_base = @base;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string @base, System.Action<CardLimitbreakResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CardLimitbreakRequest(@base, seq);
			var res = new CardLimitbreakResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CardLimitbreakResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CardLimitbreakResponseDto> _onSuccess;

		public CardLimitbreakResponse(System.Action<CardLimitbreakResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.cardLimitbreak);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
