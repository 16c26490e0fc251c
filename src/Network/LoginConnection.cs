/*
 * Runs the login request without a success callback of its own. The response handler records the
 * server's answer in _loginSuccess, and OnConnectionSuccess returns that flag as the result of the
 * connection.
 */
using UnityEngine;
using TalsaRa;

namespace Network
{
    /// <summary>
    /// Logs in with the stored user token; the connection succeeds only when the server answers
    /// success.
    /// </summary>
    public class LoginConnection : AbstractDalnomexConnection<LoginRequestAPI<LoginResponseDto>, LoginResponseAPI<LoginResponseDto>, LoginResponseDto>
    {
        private bool _loginSuccess;

        public LoginConnection()
        {
            Execute(false, false);
        }

        protected override LoginRequestAPI<LoginResponseDto> CreateRequest(bool enableCache)
        {
            // _loginSuccess starts false, so the connection counts as failed unless the response
            // handler reports true.
            var response = new LoginResponse(success => _loginSuccess = success);
            return new LoginRequestAPI<LoginResponseDto>(new TalsaRa.Proteus.ApiMethod<LoginResponseDto>(new LoginRequest(), response));
        }

        protected override ProteusConnectionParams GetConnectionParams()
        {
            return DalnomexNetworkManager.GetConnectionParams(MonoBehaviourExtendSingleton<DalnomexNetworkManager>.Instance.DefaultSerializer);
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            return _loginSuccess;
        }
    }
}
