namespace Dalnomex.Api
{
    using GameEnum;

    /// <summary>
    /// 音声
    /// </summary>
    [global::System.Serializable]
    public class QuestStartDeckCardsMainVoiceResponseData
    {
        /// <summary>
        /// scene
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::GameEnum.BattleVoiceScene scene;
        /// <summary>
        /// voices
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public global::Dalnomex.Api.QuestStartDeckCardsMainVoiceVoicesResponseData[] voices;
    }
}
