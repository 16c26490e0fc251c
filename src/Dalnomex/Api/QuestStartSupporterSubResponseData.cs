namespace Dalnomex.Api
{
    /// <summary>
    /// サブ情報
    /// </summary>
    [global::System.Serializable]
    public class QuestStartSupporterSubResponseData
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
        /// 取得済みスキルレベル
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public global::Dalnomex.Api.QuestStartSupporterSubSkillLevelsResponseData skill_levels;
        /// <summary>
        /// パラメータ
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public global::Dalnomex.Api.QuestStartSupporterSubParameterResponseData parameter;
        /// <summary>
        /// リソース
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public string[] resource_ids;
    }
}
