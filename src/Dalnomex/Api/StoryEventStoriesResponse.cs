/*
 * Passes the storyEventStories part of a successful DalnomexResponseDto to the caller's callback.
 * data is dereferenced only when a callback is present.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryEventStoriesResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryEventStoriesResponseDto> _onSuccess;

        public StoryEventStoriesResponse(Action<StoryEventStoriesResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyEventStories);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
