/*
 * Sets up the boxgachaGetAppearanceList call, which has the same shape as the other Api calls. The
 * request sends only box_gacha_group_id under the method name. The matching response takes
 * boxgachaGetAppearanceList from the DalnomexResponseDto and hands it to the callback. CreateAPI
 * builds both halves with the same callback and sequence and returns them as a single ApiMethod.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class BoxgachaGetAppearanceListRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "boxgachaGetAppearanceList"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				// A null group id is still added, because Dictionary allows null values, so the
				// key is always present in the body.
				m.Add("box_gacha_group_id", _box_gacha_group_id);
				return m;
			}
		}

		private string 	_box_gacha_group_id;




		public BoxgachaGetAppearanceListRequest(string box_gacha_group_id, int seq = 0)
		{
			_box_gacha_group_id = box_gacha_group_id;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string box_gacha_group_id, System.Action<BoxgachaGetAppearanceListResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new BoxgachaGetAppearanceListRequest(box_gacha_group_id, seq);
			var res = new BoxgachaGetAppearanceListResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class BoxgachaGetAppearanceListResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<BoxgachaGetAppearanceListResponseDto> _onSuccess;

		public BoxgachaGetAppearanceListResponse(System.Action<BoxgachaGetAppearanceListResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.boxgachaGetAppearanceList);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			// Always returns null; no debug response object is built here.
			return null;
		}
	}

}
