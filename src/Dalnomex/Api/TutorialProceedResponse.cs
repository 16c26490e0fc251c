/*
 * Implements IApiResponseMethod for tutorial proceed: OnSuccess does nothing when the stored
 * callback is null, and DebugResponse gives null rather than a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.tutorialProceed to the callback.
	/// </summary>
	public class TutorialProceedResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TutorialProceedResponseDto> _onSuccess;

		public TutorialProceedResponse(Action<TutorialProceedResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.tutorialProceed);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
