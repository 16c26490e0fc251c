using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    /// <summary>
    /// Delivers the storyCheckEcForceStory part of a successful DalnomexResponseDto to the stored
    /// callback. If no callback was given, OnSuccess returns without reading data.
    /// </summary>
    public class StoryCheckEcForceStoryResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryCheckEcForceStoryResponseDto> _onSuccess;

        public StoryCheckEcForceStoryResponse(Action<StoryCheckEcForceStoryResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyCheckEcForceStory);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
