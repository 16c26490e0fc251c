namespace Dalnomex.Api
{
    using GameEnum;

    /// <summary>
    /// スキル
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesSkillsResponseData
    {
        /// <summary>
        /// skill_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string skill_id;
        /// <summary>
        /// name
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public string name;
        /// <summary>
        /// description
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public string description;
        /// <summary>
        /// battle_target
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public global::GameEnum.SkillBattleTarget battle_target;
        /// <summary>
        /// skill_type
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public global::GameEnum.SkillType skill_type;
        /// <summary>
        /// resource_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public string resource_id;
        /// <summary>
        /// icon_resource_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public string icon_resource_id;
        /// <summary>
        /// max_level
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public int max_level;
        /// <summary>
        /// effect
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(8)]
        public global::Dalnomex.Api.QuestStartWavesEnemiesSkillsEffectResponseData effect;
    }
}
