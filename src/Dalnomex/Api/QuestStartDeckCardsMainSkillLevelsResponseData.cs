namespace Dalnomex.Api
{
    /// <summary>
    /// 現在のスキルレベル
    /// </summary>
    [global::System.Serializable]
    public class QuestStartDeckCardsMainSkillLevelsResponseData
    {
        /// <summary>
        /// スキル1
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int skill1;
        /// <summary>
        /// スキル2
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int skill2;
        /// <summary>
        /// スキル3
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public int skill3;
    }
}
