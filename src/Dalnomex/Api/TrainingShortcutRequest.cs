/*
 * Builds the trainingShortcut API call. TrainingShortcutRequest sends a character id and a cheer
 * id with a sequence number. CreateAPI pairs the request with a TrainingShortcutResponse, which
 * passes the typed result to the caller's callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TrainingShortcutRequest : IApiRequestMethod
	{
		private string _character_id;
		private string _cheer_id;

		public TrainingShortcutRequest(string character_id, string cheer_id, int seq = 0) {
			_character_id = character_id;
			_cheer_id = cheer_id;
			sequence = seq;
		}

		public string method { get{ return "trainingShortcut"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Writes "character_id" then "cheer_id" into a new dictionary on every read. Null ids are
		/// sent as null values.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("character_id", _character_id);
				dic.Add("cheer_id", _cheer_id);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string character_id, string cheer_id, System.Action<TrainingShortcutResponseDto> onSuccess, int seq = 0) {
			var request = new TrainingShortcutRequest(character_id, cheer_id, seq);
			var response = new TrainingShortcutResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
