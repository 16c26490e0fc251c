namespace Dalnomex.Api
{
    /// <summary>
    /// 非表示にするパーツID
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesModelHidePartsResponseData
    {
        /// <summary>
        /// 耳
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public bool ear;
        /// <summary>
        /// 尻尾
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public bool tail;
    }
}
