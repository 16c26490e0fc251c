/*
 * Sets up the cardChangeStatus call, which sends one user card id together with a lock flag. The
 * request body holds exactly two keys, user_card_id and lock. The response routes
 * data.cardChangeStatus to the callback. CreateAPI takes the same arguments in the same order as
 * the constructor, plus the callback.
 */
using System.Collections.Generic;

namespace Dalnomex.Api
{
	public class CardChangeStatusRequest : TalsaRa.Proteus.IApiRequestMethod
	{
		public string method { get { return "cardChangeStatus"; } }
		public int sequence {get; set;}

		public Dictionary<string, System.Object> body 
		{
			get {
				var m = new Dictionary<string, System.Object>();
				m.Add("user_card_id", _user_card_id);
				// The bool is boxed into the object-valued dictionary, so both true and false are
				// sent as a value; the key is never left out.
				m.Add("lock", _lock);
				return m;
			}
		}

		private string 	_user_card_id;
		private bool 	_lock;




		public CardChangeStatusRequest(string user_card_id, bool @lock, int seq = 0)
		{
			_user_card_id = user_card_id;
			_lock = @lock;
			sequence = seq;
		}


		public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(string user_card_id, bool @lock, System.Action<CardChangeStatusResponseDto> onSuccess
		 , int seq = 0)
		{
			var req = new CardChangeStatusRequest(user_card_id, @lock, seq);
			var res = new CardChangeStatusResponse(onSuccess);
			return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(req, res);
		}
	}

	public class CardChangeStatusResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto>
	{
		private System.Action<CardChangeStatusResponseDto> _onSuccess;

		public CardChangeStatusResponse(System.Action<CardChangeStatusResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if(_onSuccess != null)
			{
				_onSuccess(data.cardChangeStatus);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}

}
