namespace Dalnomex.Api
{
    using GameEnum;

    /// <summary>
    /// メイン情報
    /// </summary>
    [global::System.Serializable]
    public class QuestStartSupporterMainResponseData
    {
        /// <summary>
        /// user_card_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string user_card_id;
        /// <summary>
        /// card_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public string card_id;
        /// <summary>
        /// name
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public string name;
        /// <summary>
        /// level
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public int level;
        /// <summary>
        /// phase
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public int phase;
        /// <summary>
        /// 現在のスキルレベル
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public global::Dalnomex.Api.QuestStartSupporterMainSkillLevelsResponseData skill_levels;
        /// <summary>
        /// パラメータ
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public global::Dalnomex.Api.QuestStartSupporterMainParameterResponseData parameter;
        /// <summary>
        /// パラメータ（上限値測定用として参照するものとする。noはそのまま見てもよい）
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public global::Dalnomex.Api.QuestStartSupporterMainAbilityParameterResponseData ability_parameter;
        /// <summary>
        /// リソース
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(8)]
        public string[] resource_ids;
        /// <summary>
        /// 音声
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(9)]
        public global::Dalnomex.Api.QuestStartSupporterMainVoiceResponseData[] voice;
    }
}
