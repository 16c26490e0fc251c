/*
 * Carries a single success flag, read as MessagePack member 0 of a response.
 */
namespace Dalnomex.Api
{
    [global::System.Serializable]
    public class SerialRegisterResponseDto
    {
        /// <summary>
        /// ステータス
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public bool success;
    }
}
