namespace Dalnomex.Api
{
    /// <summary>
    /// クリア済みストーリー
    /// </summary>
    [global::System.Serializable]
    public class ConditionStageClearedResponseData
    {
        /// <summary>
        /// ステージID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string stage_id;
    }
}
