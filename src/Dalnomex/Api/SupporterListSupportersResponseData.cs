using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterListSupportersResponseData
    {
        /**
         * 名前
         */
        [MessagePackMember(0)]
        public string name;
        /**
         * ユーザー
         */
        [MessagePackMember(1)]
        public string user_id;
        /**
         * 階級
         */
        [MessagePackMember(2)]
        public int rank;
        /**
         * 称号
         */
        [MessagePackMember(3)]
        public string grade_id;
        /**
         * 平均レベル
         */
        [MessagePackMember(4)]
        public int average_level;
        /**
         * 最終ログイン時間
         */
        [MessagePackMember(5)]
        public ulong access;
        /**
         * サポータ状態
         */
        [MessagePackMember(6)]
        public GameEnum.SupporterStatus status;
        /**
         * サポータカード
         */
        [MessagePackMember(7)]
        public SupporterListSupportersCardResponseData card;
    }
}
