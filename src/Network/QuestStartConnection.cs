using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// クエスト開始. The battle start is sent with a cache key, so a start whose answer was lost
	/// can be fetched again with that key (the apicacheKey constructor).
	/// </summary>
	public class QuestStartConnection : AbstractDalnomexApiConnection<QuestStartResponseDto>
	{
		/// <summary>
		/// The error of the last try, or null.
		/// </summary>
		public DalnomexConnectionError connectionError { get; private set; }

		public QuestStartConnection(string stageId, string deckName, string supporterId, ConnectionSuccess successFunc) : base(successFunc)
		{
			AddApiMethod(QuestStartRequest.CreateAPI(stageId, deckName, supporterId, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			Execute(true, false);
		}

		/// <summary>
		/// Fetches the answer of an earlier start again by its cache key.
		/// </summary>
		public QuestStartConnection(string apicacheKey, ConnectionSuccess successFunc) : base(successFunc)
		{
			AddApiMethod(QuestStartRequest.CreateAPI(null, null, null, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			SetCachekeyHandler(key => QuestStartHelper.StartResponseCallbacks.SimpleCacheKeyHandler(key, apicacheKey));
			Execute(true, false);
		}

		protected override DalnomexConnectionError _GetDalnomexConnectionError()
		{
			connectionError = base._GetDalnomexConnectionError();
			return connectionError;
		}
	}
}
