namespace Dalnomex.Api
{
    /// <summary>
    /// 音声
    /// </summary>
    [global::System.Serializable]
    public class ConditionVoiceResponseData
    {
        /// <summary>
        /// ボイスID
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public string voice_id;
    }
}
