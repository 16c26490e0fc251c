namespace Dalnomex.Api
{
    using GameEnum;

    /// <summary>
    /// 効果詳細
    /// </summary>
    /// <remarks>
    /// 一定ターン効果が続くものは効果が終わるまで、次のターンから効果終了までのターン数を表します。
    /// 0：効果終了
    /// 1：効果終了中～つぎのターンから効果終了
    /// 2：効果終了中～つぎの次ターンから効果終了
    /// :
    /// :
    /// 効果終了時に表記を消去するかどうかなどは別途アニメーション開始時に判断します。
    /// </remarks>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesChargeSkillsSkillEffectEffectListDetailResponseData
    {
        /// <summary>
        /// effect_type
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::GameEnum.SkillEffectEffectType effect_type;
        /// <summary>
        /// value
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int value;
        /// <summary>
        /// value2
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public int value2;
        /// <summary>
        /// effect_count
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public int effect_count;
        /// <summary>
        /// value_type
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public global::GameEnum.SkillEffectValueType value_type;
        /// <summary>
        /// value_cap
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public int value_cap;
        /// <summary>
        /// value_cap_type
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public global::GameEnum.SkillEffectValueCapType value_cap_type;
        /// <summary>
        /// 効果ターン数
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public int turn;
        /// <summary>
        /// target_skill_effect_type
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(8)]
        public global::GameEnum.SkillTargetSkillEffectType target_skill_effect_type;
    }
}
