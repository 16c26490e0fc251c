namespace Dalnomex.Api
{
    /// <summary>
    /// 月日
    /// </summary>
    [global::System.Serializable]
    public class ConditionMonthDayResponseData
    {
        /// <summary>
        /// 開始月日
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public ConditionMonthDayStartMonthResponseData start_month;
        /// <summary>
        /// 終了月日
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public ConditionMonthDayEndMonthResponseData end_month;
    }
}
