/*
 * Forwards the storyStartChoice part of a successful DalnomexResponseDto to the caller's callback.
 * OnSuccess does nothing when the callback is null.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryStartChoiceResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryStartChoiceResponseDto> _onSuccess;

        public StoryStartChoiceResponse(Action<StoryStartChoiceResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyStartChoice);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
