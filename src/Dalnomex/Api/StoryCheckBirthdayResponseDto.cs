using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class StoryCheckBirthdayResponseDto
    {
        /**
         * ストーリーデータ (json)
         */
        [MessagePackMember(0)]
        public string content;
    }
}
