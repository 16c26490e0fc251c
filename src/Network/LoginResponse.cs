/*
 * Login response method that passes only the dto's success flag to the callback, not the dto
 * itself.
 */
using System;
using TalsaRa.Proteus;

namespace Network
{
    /// <summary>
    /// ログインAPIのレスポンスメソッド定義
    /// </summary>
    public class LoginResponse : IApiResponseMethod<LoginResponseDto>
    {
        System.Action<bool> _onSuccess;

        public LoginResponse(System.Action<bool> onSuccess)
        {
            _onSuccess = onSuccess;
        }

        public void OnSuccess(LoginResponseDto data)
        {
            // A null callback means the reply is ignored.
            if (_onSuccess != null)
            {
                _onSuccess(data.success);
            }
        }

        /// <summary>
        /// There is no debug reply; this returns null.
        /// </summary>
        public LoginResponseDto DebugResponse()
        {
            return null;
        }
    }
}
