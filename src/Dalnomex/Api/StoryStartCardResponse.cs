/*
 * Forwards the storyStartCard part of a successful DalnomexResponseDto to the caller's callback.
 * With no callback, OnSuccess does nothing.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryStartCardResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryStartCardResponseDto> _onSuccess;

        public StoryStartCardResponse(Action<StoryStartCardResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyStartCard);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
