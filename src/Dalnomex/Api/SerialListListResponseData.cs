namespace Dalnomex.Api
{
    /// <summary>
    /// list
    /// </summary>
    [global::System.Serializable]
    public class SerialListListResponseData
    {
        /// <summary>
        /// シリアルID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string serial_id;
        /// <summary>
        /// シリアルキャンペーン名
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public string name;
        /// <summary>
        /// use_conditions
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public ConditionDto conditions;
    }
}
