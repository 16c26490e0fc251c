using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryStartChoiceResponseDto
    {
        /**
         * ストーリーデータ (json)
         */
        [MessagePackMember(0)]
        public string content;
        /**
         * 報酬
         */
        [MessagePackMember(1)]
        public RewardDto rewards;
    }
}
