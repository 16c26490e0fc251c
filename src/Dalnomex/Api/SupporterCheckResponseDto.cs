using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterCheckResponseDto
    {
        /**
         * サポーター数
         */
        [MessagePackMember(0)]
        public int count;
        /**
         * サポーター所持数が完全に埋まっているかどうか
         */
        [MessagePackMember(1)]
        public bool is_overflow;
        /**
         * 獲得親愛度
         */
        [MessagePackMember(2)]
        public int gain_point;
        /**
         * 現在の親愛度
         */
        [MessagePackMember(3)]
        public int current_point;
    }
}
