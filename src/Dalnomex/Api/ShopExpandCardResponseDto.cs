using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class ShopExpandCardResponseDto
    {
        /**
         * カード所持上限数
         */
        [MessagePackMember(0)]
        public int card_limit;
        /**
         * 支払いのDTO
         */
        [MessagePackMember(1)]
        public ConsumptionDto consumptions;
    }
}
