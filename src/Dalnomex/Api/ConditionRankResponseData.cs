namespace Dalnomex.Api
{
    /// <summary>
    /// ランク
    /// </summary>
    [global::System.Serializable]
    public class ConditionRankResponseData
    {
        /// <summary>
        /// min
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int min;
        /// <summary>
        /// max
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int max;
    }
}
