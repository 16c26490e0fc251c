/*
 * Sets up the characterSetDress call, which sends a character id and a list of dress entries. Each
 * entry is a small MessagePack-serializable DTO with a type and an id. The request puts the list
 * into the body as it was passed in. The response forwards data.characterSetDress to the callback.
 * CreateAPI pairs them into an ApiMethod.
 */
using System.Collections.Generic;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
	public class CharacterSetDressRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "characterSetDress"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("character_id", _character_id);
				// The body holds the caller's list of DTO objects, not copies, so it reflects any
				// later change made to those entries.
				m.Add("dresses", _dresses);
				return m;
			}
		}

		private string 	_character_id;
		private List<CharacterSetDressDressesDto> 	_dresses;




		public CharacterSetDressRequest(string character_id, List<CharacterSetDressDressesDto> dresses, int seq = 0)
		{
			_character_id = character_id;
			_dresses = dresses;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, List<CharacterSetDressDressesDto> dresses, System.Action<CharacterSetDressResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CharacterSetDressRequest(character_id, dresses, seq);
			var res = new CharacterSetDressResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	/// <summary>
	/// Holds one dress entry in the request list, with two string fields.
	/// </summary>
	[System.Serializable]
	public class CharacterSetDressDressesDto
	{
		/// <summary>
		/// MessagePackMember indices fix each field's position for MsgPack serialization;
		/// dress_type is 0 and dress_id is 1, and renumbering them changes the serialized layout.
		/// </summary>
		[MessagePackMember(0)]
		public string  		dress_type;
		[MessagePackMember(1)]
		public string  		dress_id;
	}

	public class CharacterSetDressResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CharacterSetDressResponseDto> _onSuccess;

		public CharacterSetDressResponse(System.Action<CharacterSetDressResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.characterSetDress);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
