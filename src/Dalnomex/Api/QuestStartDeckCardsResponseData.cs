namespace Dalnomex.Api
{
    /// <summary>
    /// デッキのカード
    /// </summary>
    [global::System.Serializable]
    public class QuestStartDeckCardsResponseData
    {
        /// <summary>
        /// メイン情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::Dalnomex.Api.QuestStartDeckCardsMainResponseData main;
        /// <summary>
        /// サブ情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public global::Dalnomex.Api.QuestStartDeckCardsSubResponseData[] sub;
    }
}
