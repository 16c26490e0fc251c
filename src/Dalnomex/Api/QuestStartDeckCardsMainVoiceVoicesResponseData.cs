namespace Dalnomex.Api
{
    using GameEnum;

    /// <summary>
    /// voices
    /// </summary>
    [global::System.Serializable]
    public class QuestStartDeckCardsMainVoiceVoicesResponseData
    {
        /// <summary>
        /// 音声種別
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::GameEnum.BattleVoiceType type;
        /// <summary>
        /// 音声ID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public string voice_id;
    }
}
