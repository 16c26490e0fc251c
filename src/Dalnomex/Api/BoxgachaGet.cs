/*
 * Sets up the boxgachaGet server call. The request gives the method name, a settable sequence
 * number and a body holding one box_gacha_group_id. The response picks the boxgachaGet field out
 * of the shared DalnomexResponseDto and passes it to the caller's callback. CreateAPI is the usual
 * entry point, and it joins the two into one ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class BoxgachaGetRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "boxgachaGet"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				// A new dictionary is built on every read of body, so changes made to a returned
				// map never show up in later reads.
				var m = new Dictionary<string, System.Object>();
				m.Add("box_gacha_group_id", _box_gacha_group_id);
				return m;
			}
		}

		private string 	_box_gacha_group_id;




		public BoxgachaGetRequest(string box_gacha_group_id, int seq = 0)
		{
			_box_gacha_group_id = box_gacha_group_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string box_gacha_group_id, System.Action<BoxgachaGetResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new BoxgachaGetRequest(box_gacha_group_id, seq);
			var res = new BoxgachaGetResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class BoxgachaGetResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<BoxgachaGetResponseDto> _onSuccess;

		public BoxgachaGetResponse(System.Action<BoxgachaGetResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			// A null callback makes this a no-op; otherwise data must not be null, or reading its
			// field throws.
			if(_onSuccess != null)
			{
				_onSuccess(data.boxgachaGet);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
