using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryStartCharacterResponseDto
    {
        /**
         * ストーリーデータ (json)
         */
        [MessagePackMember(0)]
        public string content;
        /**
         * 初回受取報酬
         */
        [MessagePackMember(1)]
        public RewardDto first_time_rewards;
    }
}
