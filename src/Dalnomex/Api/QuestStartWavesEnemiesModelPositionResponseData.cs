namespace Dalnomex.Api
{
    /// <summary>
    /// 表示位置調整
    /// </summary>
    [global::System.Serializable]
    public class QuestStartWavesEnemiesModelPositionResponseData
    {
        /// <summary>
        /// X座標
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public float x;
        /// <summary>
        /// Y座標
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public float y;
        /// <summary>
        /// Z座標
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(2)]
        public float z;
    }
}
