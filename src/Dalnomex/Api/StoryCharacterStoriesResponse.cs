/*
 * Forwards the storyCharacterStories part of a successful DalnomexResponseDto to the stored
 * callback. With a null callback, OnSuccess does nothing and data is never read.
 */
using System;
using TalsaRa.Proteus;
using UnityEngine;


namespace Dalnomex.Api
{
    public class StoryCharacterStoriesResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryCharacterStoriesResponseDto> _onSuccess;

        public StoryCharacterStoriesResponse(Action<StoryCharacterStoriesResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyCharacterStories);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // No debug data is offered, since DebugResponse always returns null.
            return null;
        }
    }
}
