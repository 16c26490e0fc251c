/*
 * Builds the supporterList API call. SupporterListRequest holds a deck name, two bool flags and a
 * sequence number, and writes all three values into the body. SupporterListResponse hands the
 * supporterList part of the shared DalnomexResponseDto to a typed callback. CreateAPI builds both
 * and wraps them in an ApiMethod.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class SupporterListRequest : IApiRequestMethod
	{
		private string _deck_name;
		private bool _is_tutorial_bot;
		private bool _is_force_bot;

		public SupporterListRequest(string deck_name, bool is_tutorial_bot, bool is_force_bot, int seq = 0) {
			_deck_name = deck_name;
			_is_tutorial_bot = is_tutorial_bot;
			_is_force_bot = is_force_bot;
			sequence = seq;
		}

		public string method { get{ return "supporterList"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Sends three keys: the deck name and both flags as bool values. A new dictionary is built
		/// on every read.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("deck_name", _deck_name);
				dic.Add("is_tutorial_bot", _is_tutorial_bot);
				dic.Add("is_force_bot", _is_force_bot);
			return dic;
} }

		/// <summary>
		/// The arguments come in constructor order. onSuccess sits after the request values and
		/// before the optional seq, so the two bools are easy to swap by mistake.
		/// </summary>
		public static ApiMethod<DalnomexResponseDto> CreateAPI(string deck_name, bool is_tutorial_bot, bool is_force_bot, System.Action<SupporterListResponseDto> onSuccess, int seq = 0) {
			var request = new SupporterListRequest(deck_name, is_tutorial_bot, is_force_bot, seq);
			var response = new SupporterListResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}

	public class SupporterListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<SupporterListResponseDto> _onSuccess;
		public SupporterListResponse(System.Action<SupporterListResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			if (_onSuccess != null) _onSuccess(data.supporterList);
		}

		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
