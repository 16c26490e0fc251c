/*
 * Implements IApiResponseMethod for the tutorial asset list: a null callback makes OnSuccess do
 * nothing, and DebugResponse supplies null instead of a canned reply.
 */
using System;
using TalsaRa.Proteus;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands data.tutorialAssetList to the callback.
	/// </summary>
	public class TutorialAssetListResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<TutorialAssetListResponseDto> _onSuccess;

		public TutorialAssetListResponse(Action<TutorialAssetListResponseDto> onSuccess)
		{
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data)
		{
			if (_onSuccess != null)
			{
				// A null data throws here, but only when a callback was set.
				_onSuccess(data.tutorialAssetList);
			}
		}

		public DalnomexResponseDto DebugResponse()
		{
			return null;
		}
	}
}
