using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class RewardNormalVoiceResponseData
    {
        /**
         * ボイスID
         */
        [MessagePackMember(0)]
        public string voice_id;
        /**
         * 当選確率
         */
        [MessagePackMember(1)]
        public float probability;
    }
}
