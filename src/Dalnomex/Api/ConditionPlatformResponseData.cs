namespace Dalnomex.Api
{
    /// <summary>
    /// 連携プラットフォーム
    /// </summary>
    [global::System.Serializable]
    public class ConditionPlatformResponseData
    {
        /// <summary>
        /// list
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int[] platform_list;
    }
}
