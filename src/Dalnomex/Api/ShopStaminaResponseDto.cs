using System;
using MsgPack.Serialization;

using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class ShopStaminaResponseDto
    {
        /**
         * スタミナクラス
         */
        [MessagePackMember(0)]
        public ShopStaminaStaminaResponseData stamina;
        /**
         * 支払いのDTO
         */
        [MessagePackMember(1)]
        public ConsumptionDto consumptions;
    }
}
