namespace Dalnomex.Api
{
    /// <summary>
    /// 年月
    /// </summary>
    [global::System.Serializable]
    public class ConditionYearMonthResponseData
    {
        /// <summary>
        /// 年
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int year;
        /// <summary>
        /// 月
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public int month;
    }
}
