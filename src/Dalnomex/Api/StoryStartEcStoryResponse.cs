/*
 * Hands the storyStartEcStory part of a successful DalnomexResponseDto to the stored callback.
 * data is read only when that callback is set.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryStartEcStoryResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryStartEcStoryResponseDto> _onSuccess;

        public StoryStartEcStoryResponse(Action<StoryStartEcStoryResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyStartEcStory);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
