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
        /// Success flag returned by the login API (a field, so the JSON reader fills it).
        /// </summary>
        public bool success;
    }
}
