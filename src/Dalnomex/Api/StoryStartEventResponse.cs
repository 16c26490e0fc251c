using System;
using TalsaRa.Proteus;
using Dalnomex.Api;
using MsgPack.Serialization;
using TalsaRa;

namespace Dalnomex.Api
{
	/// <summary>
	/// Hands the storyStartEvent part of a shared DalnomexResponseDto to a typed callback.
	/// </summary>
	public class StoryStartEventResponse : IApiResponseMethod<DalnomexResponseDto>
	{
		private Action<StoryStartEventResponseDto> _onSuccess;
		public StoryStartEventResponse(System.Action<StoryStartEventResponseDto> onSuccess) {
			_onSuccess = onSuccess;
		}

		public void OnSuccess(DalnomexResponseDto data) {
			// A null callback means the response is dropped silently rather than throwing.
			if (_onSuccess != null) _onSuccess(data.storyStartEvent);
		}

		/// <summary>
		/// Returns null, so this call has no canned reply to fall back on.
		/// </summary>
		public DalnomexResponseDto DebugResponse() {
			return null;
		}
	}
}
