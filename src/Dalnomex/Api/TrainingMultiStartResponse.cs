/*
 * Implements IApiResponseMethod for training multi start: a null callback makes OnSuccess do
 * nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.trainingMultiStart to the callback.
	/// </summary>
	public class TrainingMultiStartResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TrainingMultiStartResponseDto> _onSuccess;

		public TrainingMultiStartResponse(Action<TrainingMultiStartResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.trainingMultiStart);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
