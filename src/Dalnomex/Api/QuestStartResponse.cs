using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Hands the questStart field of a DalnomexResponseDto to the stored callback. Without a
    /// callback OnSuccess does nothing, and DebugResponse always returns null.
    /// </summary>
    public class QuestStartResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<QuestStartResponseDto> _onSuccess;
        public QuestStartResponse(System.Action<QuestStartResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data must be non-null whenever a callback is set, since questStart is read from it
            // first.
            if (_onSuccess != null) _onSuccess(data.questStart);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
