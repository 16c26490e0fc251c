namespace Dalnomex.Api
{
    /// <summary>
    /// ストーリー
    /// </summary>
    [global::System.Serializable]
    public class QuestStoryResponseDto
    {
        /// <summary>
        /// ストーリー
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string content;
        /// <summary>
        /// 報酬情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public RewardDto stage_rewards;
        /// <summary>
        /// 初回報酬情報
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public RewardDto first_time_rewards;
    }
}
