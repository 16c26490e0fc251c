using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalCharacterStoryResponseData
    {
        /**
         * キャラクタストーリーID
         */
        [MessagePackMember(0)]
        public string character_story_id;
        /**
         * 当選確率
         */
        [MessagePackMember(1)]
        public float probability;
    }
}
