/*
 * Holds a supporter's sub card: ids, name, level, phase, skill levels, stat parameters (health,
 * attack, defense, speed, critical rate, agility, accuracy) and resource ids. Unlike the main
 * card, it has no ability parameters or voices.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    #region サブ用カードクラス
    /// <summary>
    /// skill_levels uses the sub card's own type with skill1 to skill3, not the main card's skill
    /// level type, so the two are not interchangeable.
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardSubResponseData
    {
        /**
         * ユーザーカードID
         */
        [MessagePackMember(0)]
        public string user_card_id;
        /**
         * カードID
         */
        [MessagePackMember(1)]
        public string card_id;
        /**
         * カード名
         */
        [MessagePackMember(2)]
        public string name;
        /**
         * レベル
         */
        [MessagePackMember(3)]
        public int level;
        /**
         * フェイズ
         */
        [MessagePackMember(4)]
        public int phase;
        /**
         * スキルレベル
         */
        [MessagePackMember(5)]
        public SupporterListSupportersCardSubSkillLevelsResponseData skill_levels;
        /**
         * カードパラメータ
         */
        [MessagePackMember(6)]
        public SupporterListSupportersCardSubParameterResponseData parameter;
        /**
         * キャラクターリソースID
         */
        [MessagePackMember(7)]
        public string[] resource_ids;
    }
    #endregion
}
