/*
 * Forwards the storyEcStories part of a successful DalnomexResponseDto to the stored callback.
 * Nothing happens when the callback is null.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryEcStoriesResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryEcStoriesResponseDto> _onSuccess;

        public StoryEcStoriesResponse(Action<StoryEcStoriesResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyEcStories);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
