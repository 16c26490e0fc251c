/*
 * Passes the storyStartCharacter part of a successful DalnomexResponseDto to the stored callback.
 * data is dereferenced only when a callback was given.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryStartCharacterResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryStartCharacterResponseDto> _onSuccess;

        public StoryStartCharacterResponse(Action<StoryStartCharacterResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyStartCharacter);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
