using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Hands the mypageStoryList field of a DalnomexResponseDto to the constructor's callback.
    /// OnSuccess does nothing when that callback is null, and DebugResponse always yields null.
    /// </summary>
    public class MypageStoryListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<MypageStoryListResponseDto> _onSuccess;
        public MypageStoryListResponse(System.Action<MypageStoryListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback present, data must be non-null; a null mypageStoryList itself is
            // passed on unchanged.
            if (_onSuccess != null) _onSuccess(data.mypageStoryList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
