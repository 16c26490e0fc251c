using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class ShopReviveResponseDto
    {
        /**
         * 支払いのDTO
         */
        [MessagePackMember(0)]
        public ConsumptionDto consumptions;
    }
}
