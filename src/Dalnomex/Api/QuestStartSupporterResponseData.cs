namespace Dalnomex.Api
{
    /// <summary>
    /// サポーター
    /// </summary>
    [global::System.Serializable]
    public class QuestStartSupporterResponseData
    {
        /// <summary>
        /// メイン情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::Dalnomex.Api.QuestStartSupporterMainResponseData main;
        /// <summary>
        /// サブ情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public global::Dalnomex.Api.QuestStartSupporterSubResponseData[] sub;
    }
}
