/*
 * Holds a supporter's main card: user card id, card id, name, level, phase, skill levels, stat
 * parameters, ability parameters, resource ids and battle voices grouped by scene. It matches
 * SupporterListSupportersCardSubResponseData for ids 0 to 6, then adds ability_parameter at id 7.
 * That moves resource_ids to id 8 here, while the sub card has it at id 7.
 */
using System;
using MsgPack.Serialization;
using UnityEngine;

namespace Dalnomex.Api
{
    #region メイン用カードクラス
    /// <summary>
    /// Member ids belong to each type. Example: a payload written for a sub card puts resource_ids
    /// at id 7, which this type would read as ability_parameter.
    /// </summary>
    [Serializable]
    public class SupporterListSupportersCardMainResponseData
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
        public SupporterListSupportersCardMainSkillLevelsResponseData skill_levels;
        /**
         * カードパラメータ
         */
        [MessagePackMember(6)]
        public SupporterListSupportersCardMainParameterResponseData parameter;
        /**
         * アビリティパラメータ
         */
        [MessagePackMember(7)]
        public SupporterListSupportersCardMainAbilityParameterResponseData ability_parameter;
        /**
         * キャラクターリソースID
         */
        [MessagePackMember(8)]
        public string[] resource_ids;
        /**
         * ボイス
         */
        [MessagePackMember(9)]
        public SupporterListSupportersCardMainVoiceResponseData[] voice;
    }
    #endregion
}
