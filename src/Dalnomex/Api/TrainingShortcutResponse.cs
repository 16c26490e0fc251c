/*
 * Implements IApiResponseMethod for the training shortcut reply: a null callback makes OnSuccess
 * do nothing, and DebugResponse gives null, not a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.trainingShortcut to the callback.
	/// </summary>
	public class TrainingShortcutResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingShortcutResponseDto> _onSuccess;

		public TrainingShortcutResponse(Action<TrainingShortcutResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.trainingShortcut);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
