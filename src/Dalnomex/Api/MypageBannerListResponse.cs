using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Extracts mypageBannerList from a DalnomexResponseDto for the stored callback. With no
    /// callback, OnSuccess is a no-op, and DebugResponse always returns null.
    /// </summary>
    public class MypageBannerListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MypageBannerListResponseDto> _onSuccess;
        public MypageBannerListResponse(System.Action<MypageBannerListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // A null data throws here only when a callback was supplied, since that is the only
            // case in which it is read.
            if (_onSuccess != null) _onSuccess(data.mypageBannerList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
