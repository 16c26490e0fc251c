/*
 * Holds a numeric status and a message string read from a MessagePack response, at member ordinals
 * 0 and 1.
 */
namespace Dalnomex.Api
{
    [global::System.Serializable]
    public class SerialNumberResponseDto
    {
        /// <summary>
        /// ステータス
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public int status;
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(1)]
        public string message;
    }
}
