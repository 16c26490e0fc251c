namespace Dalnomex.Api
{
    using GameEnum;

    /// <summary>
    /// 効果リスト
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesSkillsEffectEffectListResponseData
    {
        /// <summary>
        /// skill_effect_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string skill_effect_id;
        /// <summary>
        /// name
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public string name;
        /// <summary>
        /// rank
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public int rank;
        /// <summary>
        /// target
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public global::GameEnum.SkillEffectTarget target;
        /// <summary>
        /// target_num
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public int target_num;
        /// <summary>
        /// probability
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public int probability;
        /// <summary>
        /// detail
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public global::Dalnomex.Api.QuestStartWavesEnemiesSkillsEffectEffectListDetailResponseData detail;
        /// <summary>
        /// is_main_group
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public bool is_main_group;
    }
}
