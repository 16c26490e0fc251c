using System;
using MsgPack.Serialization;

using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class ShopBpResponseDto
    {
        /// <summary>
        /// BPクラス
        /// </summary>
        [MessagePackMember(0)]
        public ShopBpBpResponseData bp;
        /**
         * 支払いのDTO
         */
        [MessagePackMember(1)]
        public ConsumptionDto consumptions;
    }
}
