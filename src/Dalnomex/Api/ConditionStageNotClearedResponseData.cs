namespace Dalnomex.Api
{
    /// <summary>
    /// 未クリアストーリー
    /// </summary>
    [global::System.Serializable]
    public class ConditionStageNotClearedResponseData
    {
        /// <summary>
        /// ステージID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string stage_id;
    }
}
