/*
 * Forwards the storyMainStories part of a successful DalnomexResponseDto to the callback given at
 * construction. With a null callback, OnSuccess does nothing at all.
 */
using System;
using TalsaRa.Proteus;
using UnityEngine;


namespace Dalnomex.Api
{
    public class StoryMainStoriesResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryMainStoriesResponseDto> _onSuccess;

        public StoryMainStoriesResponse(Action<StoryMainStoriesResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyMainStories);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
