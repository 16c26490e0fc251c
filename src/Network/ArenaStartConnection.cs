using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// 闘技場バトル開始. Sent with a cache key, so a start whose answer was lost can be fetched
	/// again with that key (the apicacheKey constructor).
	/// </summary>
	public class ArenaStartConnection : AbstractDalnomexApiConnection<ArenaStartResponseDto>
	{
		public ArenaStartConnection(string rivalId, string deckName, ConnectionSuccess successFunc) : base(successFunc)
		{
			AddApiMethod(ArenaStartRequest.CreateAPI(rivalId, deckName, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			Execute(true, false);
		}

		/// <summary>
		/// Fetches the answer of an earlier start again by its cache key.
		/// </summary>
		public ArenaStartConnection(string apicacheKey, ConnectionSuccess successFunc) : base(successFunc)
		{
			AddApiMethod(ArenaStartRequest.CreateAPI(null, null, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			SetCachekeyHandler(key => QuestStartHelper.StartResponseCallbacks.SimpleCacheKeyHandler(key, apicacheKey));
			Execute(true, false);
		}
	}
}
