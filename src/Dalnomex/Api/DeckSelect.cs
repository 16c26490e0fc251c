/*
 * Sets up the deckSelect call, which sends one string under the key name. The request has the
 * method name deckSelect and a one-key body. The response passes data.deckSelect to the callback.
 * CreateAPI is the usual entry point for the paired ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class DeckSelectRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "deckSelect"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// The name is sent unchanged and unchecked, so null or empty values reach the body
				// as they are.
				m.Add("name", _name);
				return m;
			}
		}

		private string 	_name;




		public DeckSelectRequest(string name, int seq = 0)
		{
			_name = name;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string name, System.Action<DeckSelectResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new DeckSelectRequest(name, seq);
			var res = new DeckSelectResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class DeckSelectResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<DeckSelectResponseDto> _onSuccess;

		public DeckSelectResponse(System.Action<DeckSelectResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.deckSelect);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
