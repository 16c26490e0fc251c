using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// Forwards questStory from a DalnomexResponseDto to the callback given at construction. A null
    /// callback makes OnSuccess do nothing, and DebugResponse always returns null.
    /// </summary>
    public class QuestStoryResponse : IApiResponseMethod<DalnomexResponseDto>
    {
        private System.Action<QuestStoryResponseDto> _onSuccess;
        public QuestStoryResponse(System.Action<QuestStoryResponseDto> onSuccess)
        {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data)
        {
            // Null data throws here only when a callback is set.
            if (_onSuccess != null) _onSuccess(data.questStory);
        }
        public DalnomexResponseDto DebugResponse()
        {
            return null;
        }
    }
}
