/*
 * Starts a forced story and reloads the forced story list in the same batch. On success, that list
 * replaces the data manager's forced story info, and voice user data is marked as refreshable.
 */
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// 強制ストーリー.
	/// </summary>
	public class StoryStartForceConnection : AbstractDalnomexApiConnection<StoryStartForceResponseDto>
	{
		/// <summary>
		/// Set by the StoryForceStoriesRequest callback and read only in OnConnectionSuccess.
		/// </summary>
		private StoryForceStoriesResponseDto _forceStories;
		public StoryStartForceConnection(string forceStoryId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartForceRequest.CreateAPI(forceStoryId, (dto) =>
			{
				_ResponseDto = dto;
			}));

			AddApiMethod(StoryForceStoriesRequest.CreateAPI((dto) =>
			{
				_forceStories = dto;
			}, UPDATABLE_API_ID));

			SetUpdateableApi(UpdateableApi.UserVoice);

			Execute(true, false);
		}

		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			// If base success handling fails, the forced story info is not replaced.
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}

			//既読になった際に挿げ替え
			DalnomexDataManager.Instance.UpdateForceStoryInfo(_forceStories);

			return true;
		}
	}
}
