/*
 * Passes the storyStartBirthday part of a successful DalnomexResponseDto to the stored callback.
 * data is read only when that callback is non-null.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryStartBirthdayResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryStartBirthdayResponseDto> _onSuccess;

        public StoryStartBirthdayResponse(Action<StoryStartBirthdayResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyStartBirthday);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
