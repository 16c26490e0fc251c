/*
 * Sets up the boxgachaProceed call, which is keyed by a single box_gacha_id rather than a group
 * id. The request packs that id into its body under the method name boxgachaProceed. The response
 * passes data.boxgachaProceed to the callback when one was given. Callers normally use CreateAPI,
 * which builds both halves and wraps them in an ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class BoxgachaProceedRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "boxgachaProceed"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("box_gacha_id", _box_gacha_id);
				return m;
			}
		}

		private string 	_box_gacha_id;




		public BoxgachaProceedRequest(string box_gacha_id, int seq = 0)
		{
			_box_gacha_id = box_gacha_id;
			// seq defaults to 0 when it is omitted, and it can be changed afterwards through the
			// public setter.
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string box_gacha_id, System.Action<BoxgachaProceedResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new BoxgachaProceedRequest(box_gacha_id, seq);
			var res = new BoxgachaProceedResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class BoxgachaProceedResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<BoxgachaProceedResponseDto> _onSuccess;

		public BoxgachaProceedResponse(System.Action<BoxgachaProceedResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.boxgachaProceed);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
