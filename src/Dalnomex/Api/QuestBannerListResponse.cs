using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Forwards questBannerList from a DalnomexResponseDto to the callback captured at
    /// construction. Without a callback OnSuccess does nothing, and DebugResponse always returns
    /// null.
    /// </summary>
    public class QuestBannerListResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<QuestBannerListResponseDto> _onSuccess;
        public QuestBannerListResponse(System.Action<QuestBannerListResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // With a callback set, data must be non-null because its field is read first.
            if (_onSuccess != null) _onSuccess(data.questBannerList);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
