/*
 * Implements IApiResponseMethod for training start: OnSuccess does nothing when the stored
 * callback is null, and DebugResponse returns null rather than a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.trainingStart to the callback.
	/// </summary>
	public class TrainingStartResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingStartResponseDto> _onSuccess;

		public TrainingStartResponse(Action<TrainingStartResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.trainingStart);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
