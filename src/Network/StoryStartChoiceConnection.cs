/*
 * Starts a choice story and reloads the choice story list in the same batch. On success, the
 * reloaded list replaces the data manager's choice story info, and voice user data is marked as
 * refreshable.
 */
using Dalnomex.Api;
using UnityEngine;

namespace Network
{
	/// <summary>
	/// 選択ストーリー.
	/// </summary>
	public class StoryStartChoiceConnection : AbstractDalnomexApiConnection<StoryStartChoiceResponseDto>
	{
		/// <summary>
		/// Set by the StoryChoiceStoriesRequest callback and passed to the data manager once the
		/// batch succeeds.
		/// </summary>
		private StoryChoiceStoriesResponseDto _choiceStories;
		public StoryStartChoiceConnection(string choiceStoryId, string choiceId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			AddApiMethod(StoryStartChoiceRequest.CreateAPI(choiceStoryId, choiceId, (dto) =>
			{
				_ResponseDto = dto;
			}));

			AddApiMethod(StoryChoiceStoriesRequest.CreateAPI((dto) =>
			{
				_choiceStories = dto;
			}, UPDATABLE_API_ID));

			SetUpdateableApi(UpdateableApi.UserVoice);

			Execute(true, false);
		}

		/// <summary>
		/// If the base success handling fails, the choice story info is left unchanged and false is
		/// returned.
		/// </summary>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}

			//既読になった際に挿げ替え
			DalnomexDataManager.Instance.UpdateChoiceStoryInfo(_choiceStories);

			return true;
		}
	}
}
