using TalsaRa;

namespace Network
{
    /// <summary>
    /// ログインAPIのレスポンスのDTO
    /// </summary>
    [System.Serializable]
    public class LoginResponseDto : ProteusAPIDto
    {
        /// <summary>
        /// Success flag returned by the login API.
        /// </summary>
        public bool success { get; set; }
    }
}
