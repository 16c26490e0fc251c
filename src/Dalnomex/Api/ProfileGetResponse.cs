using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Routes the profileGet field of a DalnomexResponseDto to the stored callback. A null callback
    /// makes OnSuccess a no-op, and DebugResponse always returns null.
    /// </summary>
    public class ProfileGetResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<ProfileGetResponseDto> _onSuccess;
        public ProfileGetResponse(System.Action<ProfileGetResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // Null data throws here whenever a callback is set.
            if (_onSuccess != null) _onSuccess(data.profileGet);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
