using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardMainVoiceVoicesResponseData
    {
        /**
         * ボイスタイプ
         */
        [MessagePackMember(0)]
        public GameEnum.BattleVoiceType type;
        /**
         * ボイスID
         */
        [MessagePackMember(1)]
        public string voice_id;
    }
}
