using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterListResponseDto
    {
        /**
         * サポーター
         */
        [MessagePackMember(0)]
        public SupporterListSupportersResponseData[] supporters;
    }
}
