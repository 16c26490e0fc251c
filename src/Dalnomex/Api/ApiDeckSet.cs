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
	/// Request object for the "deckSet" call, carrying a deck name and a list of card groups.
	/// CreateAPI pairs it with a DeckSetResponse, so the caller's callback gets only the deckSet
	/// part of the shared DalnomexResponseDto.
	/// </summary>
	public class DeckSetRequest : IApiRequestMethod
	{
		string 	_name;
		/// <summary>
		/// The list is kept by reference, not copied, so changes the caller makes to it after
		/// construction appear in every later body.
		/// </summary>
		List<DeckSetCardsDto>	_cards;

		public DeckSetRequest(string name, List<DeckSetCardsDto> cards, int seq = 0)
		{
			_name = name;
			_cards = cards;
			sequence = seq;
		}

		#region IApiRequestMethod implementation
		public string method { get { return "deckSet"; } }
		public int sequence { get;  set; }

		/// <summary>
		/// Builds a new dictionary on each read. Add therefore never meets a duplicate key, and a
		/// caller may change the returned dictionary without affecting the next read.
		/// </summary>
		public Dictionary<string, System.Object> body 
		{ 
			get 
			{	
				Dictionary<string, System.Object> body = new Dictionary<string, System.Object>();
				body.Add ("name", _name);
				body.Add ("cards", _cards);
				return body;
			}
		}
		#endregion

		/// <summary>
		/// Pairs this request with a DeckSetResponse in one ApiMethod. When seq is omitted the
		/// sequence is 0.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string name, List<DeckSetCardsDto> cards, Action<DeckSetResponseDto> onSuccess, int seq = 0)
		{
			var request = new DeckSetRequest(name,cards,seq);
			var response = new DeckSetResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	/// <summary>
	/// The MessagePack member ids fix the serialized order: main is element 0 and sub is element 1.
	/// Renumbering them changes the layout on the wire.
	/// </summary>
	[System.Serializable]
	public class DeckSetCardsDto
	{
		[MsgPack.Serialization.MessagePackMember(0)]
		public System.String main;

		[MsgPack.Serialization.MessagePackMember(1)]
		public List<System.String> sub;
	}

	public class DeckSetResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		Action<DeckSetResponseDto>	_onSuccess;

		public DeckSetResponse(Action<DeckSetResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		#region IApiResponseMethod implementation

		public void OnSuccess (DalnomexResponseDto data)
		{
			// With no callback the result is dropped. With a callback, data must be non-null,
			// because data.deckSet is read before the call.
			if(_onSuccess != null){
				_onSuccess(data.deckSet);
			}
		}

		/// <summary>
		/// Always returns null for this call.
		/// </summary>
		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
		#endregion
	}
}
