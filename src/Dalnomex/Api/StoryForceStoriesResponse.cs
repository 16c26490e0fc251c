/*
 * Hands the storyForceStories part of a successful DalnomexResponseDto to the stored callback. If
 * no callback was supplied, OnSuccess returns without reading data.
 */
using System;
using TalsaRa.Proteus;
using UnityEngine;


namespace Dalnomex.Api
{
    public class StoryForceStoriesResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryForceStoriesResponseDto> _onSuccess;

        public StoryForceStoriesResponse(Action<StoryForceStoriesResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyForceStories);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
