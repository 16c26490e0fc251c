namespace Dalnomex.Api
{
    /// <summary>
    /// ヘイト率
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesEnemyAiHateRateResponseData
    {
        /// <summary>
        /// weakening_character_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int weakening_character_hate;
        /// <summary>
        /// danger_health_character_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int danger_health_character_hate;
        /// <summary>
        /// advantage_attribute_character_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public int advantage_attribute_character_hate;
        /// <summary>
        /// half_health_character_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(3)]
        public int half_health_character_hate;
        /// <summary>
        /// sleeping_character_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(4)]
        public int sleeping_character_hate;
        /// <summary>
        /// disadvantage_attribute_chracter_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(5)]
        public int disadvantage_attribute_chracter_hate;
        /// <summary>
        /// attack_card_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(6)]
        public int attack_card_hate;
        /// <summary>
        /// defense_card_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(7)]
        public int defense_card_hate;
        /// <summary>
        /// health_card_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(8)]
        public int health_card_hate;
        /// <summary>
        /// support_card_hate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(9)]
        public int support_card_hate;
        /// <summary>
        /// skill_select_rate
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(10)]
        public int skill_select_rate;
    }
}
