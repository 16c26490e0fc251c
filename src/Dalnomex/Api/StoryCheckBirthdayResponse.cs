/*
 * Passes the storyCheckBirthday part of a successful DalnomexResponseDto to the caller's callback.
 * data is read only when a callback is set.
 */
using System;
using TalsaRa.Proteus;


namespace Dalnomex.Api
{
    public class StoryCheckBirthdayResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private Action<StoryCheckBirthdayResponseDto> _onSuccess;

        public StoryCheckBirthdayResponse(Action<StoryCheckBirthdayResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(DalnomexResponseDto data)
        {
            if (_onSuccess != null)
            {
                _onSuccess(data.storyCheckBirthday);
            }
        }

        public DalnomexResponseDto DebugResponse()
        {
            // DebugResponse always returns null.
            return null;
        }
    }
}
