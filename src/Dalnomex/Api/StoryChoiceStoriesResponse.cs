/*
 * Delivers the storyChoiceStories part of a successful DalnomexResponseDto to the callback given
 * at construction. With a null callback, OnSuccess reads nothing.
 */
using System;
using TalsaRa.Proteus;
using UnityEngine;


namespace Dalnomex.Api
{
    public class StoryChoiceStoriesResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryChoiceStoriesResponseDto> _onSuccess;

        public StoryChoiceStoriesResponse(Action<StoryChoiceStoriesResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyChoiceStories);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null, so no canned data is available.
            return null;
        }
    }
}
