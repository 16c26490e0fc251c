/*
 * Sets up the characterMark call, which sends a single character_id. The request builds a one-key
 * body under the method name characterMark. The response hands data.characterMark to the callback
 * when one was supplied. CreateAPI builds and pairs both halves into an ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CharacterMarkRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "characterMark"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("character_id", _character_id);
				return m;
			}
		}

		private string 	_character_id;




		public CharacterMarkRequest(string character_id, int seq = 0)
		{
			// The id is stored unchecked; null or empty values pass straight into the body.
			_character_id = character_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, System.Action<CharacterMarkResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CharacterMarkRequest(character_id, seq);
			var res = new CharacterMarkResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CharacterMarkResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CharacterMarkResponseDto> _onSuccess;

		public CharacterMarkResponse(System.Action<CharacterMarkResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.characterMark);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
