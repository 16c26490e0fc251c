/*
 * Implements IApiResponseMethod for tutorial story start: a null callback makes OnSuccess do
 * nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.tutorialStoryStart to the callback.
	/// </summary>
	public class TutorialStoryStartResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TutorialStoryStartResponseDto> _onSuccess;

		public TutorialStoryStartResponse(Action<TutorialStoryStartResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.tutorialStoryStart);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
