/*
 * Builds the tutorialProceed API call. TutorialProceedRequest sends a tutorial id, a step number,
 * a character id and a name with a sequence number. CreateAPI pairs it with a
 * TutorialProceedResponse that passes the typed result to the callback.
 */
using System;
using System.Collections.Generic;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	public class TutorialProceedRequest : IApiRequestMethod
	{
		private string _tutorial_id;
		private int _step;
		private string _character_id;
		private string _name;

		public TutorialProceedRequest(string tutorial_id, int step, string character_id, string name, int seq = 0) {
			_tutorial_id = tutorial_id;
			_step = step;
			_character_id = character_id;
			_name = name;
			sequence = seq;
		}

		public string method { get{ return "tutorialProceed"; } }
		public int sequence { get;set; }

		/// <summary>
		/// Four keys go into a new dictionary on every read. step goes out as an int exactly as
		/// given, with no range check here.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,object> body { get { 
			var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("tutorial_id", _tutorial_id);
				dic.Add("step", _step);
				dic.Add("character_id", _character_id);
				dic.Add("name", _name);
			return dic;
} }

		public static ApiMethod<DalnomexResponseDto> CreateAPI(string tutorial_id, int step, string character_id, string name, System.Action<TutorialProceedResponseDto> onSuccess, int seq = 0) {
			var request = new TutorialProceedRequest(tutorial_id, step, character_id, name, seq);
			var response = new TutorialProceedResponse(onSuccess);
			return new ApiMethod<DalnomexResponseDto>(request, response);
		}
	}
}
