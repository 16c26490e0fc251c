using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Passes the questEnd part of a DalnomexResponseDto on to the stored callback. OnSuccess does
    /// nothing when no callback was given, and DebugResponse always returns null.
    /// </summary>
    public class QuestEndResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<QuestEndResponseDto> _onSuccess;
        public QuestEndResponse(System.Action<QuestEndResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // data is dereferenced only when a callback is set, so null data throws only then.
            if (_onSuccess != null) _onSuccess(data.questEnd);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
