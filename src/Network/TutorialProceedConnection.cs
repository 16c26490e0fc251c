using Dalnomex.Api;

namespace Network
{
	/// <summary>
	/// Moves the tutorial on to the given step (with the chosen character and name where the step
	/// sets them); the user data, which holds the tutorial state, is refreshed.
	/// </summary>
	public class TutorialProceedConnection : AbstractDalnomexApiConnection<TutorialProceedResponseDto>
	{
		public TutorialProceedConnection(string tutorialId, int step, string characterId = "", string name = "") : base()
		{
			AddApiMethod(TutorialProceedRequest.CreateAPI(tutorialId, step, characterId, name, (dto) =>
			{
				_ResponseDto = dto;
			}, 0));
			SetUpdateableApi(UpdateableApi.UserBase, 0);
			Execute(true, false);
		}
	}
}
