using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardSubParameterResponseData
    {
        /**
         * HP
         */
        [MessagePackMember(0)]
        public int health;
        /**
         * 攻撃力
         */
        [MessagePackMember(1)]
        public int attack;
        /**
         * 防御力
         */
        [MessagePackMember(2)]
        public int defense;
        /**
         * スピード
         */
        [MessagePackMember(3)]
        public int speed;
        /**
         * クリティカル率
         */
        [MessagePackMember(4)]
        public int critical_rate;
        /**
         * 回避率
         */
        [MessagePackMember(5)]
        public int agility;
        /**
         * 命中率
         */
        [MessagePackMember(6)]
        public int accuracy;
    }
}
