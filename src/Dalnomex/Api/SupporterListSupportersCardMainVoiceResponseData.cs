using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardMainVoiceResponseData
    {
        /**
         * ボイスシーン
         */
        [MessagePackMember(0)]
        public GameEnum.BattleVoiceScene scene;
        /**
         * ボイス
         */
        [MessagePackMember(1)]
        public SupporterListSupportersCardMainVoiceVoicesResponseData[] voices;
    }
}
