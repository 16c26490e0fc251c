namespace Dalnomex.Api
{
    /// <summary>
    /// tower_stage_cleared
    /// </summary>
    [global::System.Serializable]
    public class ConditionTowerStageClearedResponseData
    {
        /// <summary>
        /// stage_id
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string stage_id;
    }
}
