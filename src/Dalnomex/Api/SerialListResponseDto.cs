namespace Dalnomex.Api
{
    /// <summary>
    /// シリアルコードキャンペーン一覧
    /// </summary>
    [global::System.Serializable]
    public class SerialListResponseDto
    {
        /// <summary>
        /// list
        /// </summary>
        [global::MsgPack.Serialization.MessagePackMemberAttribute(0)]
        public global::Dalnomex.Api.SerialListListResponseData[] list;
    }
}
