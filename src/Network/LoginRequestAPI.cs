/*
 * Describes the login call: a fixed path, an encrypted and uncompressed body carrying the user
 * token, and headers with the app version and platform. The response side wraps the response of
 * the given method.
 */
using System.Collections.Generic;
using TalsaRa;
using TalsaRa.Proteus;
using CAB;

namespace Network
{
    /// <summary>
    /// ログインAPI: logs the stored user token in before the game APIs are used.
    /// </summary>
    public class LoginRequestAPI<TDto> : RequestParameterBase<LoginResponseAPI<TDto>, TDto> where TDto : ProteusAPIDto
    {
        public LoginRequestAPI(ApiMethod<TDto> method)
        {
            response = new LoginResponseAPI<TDto>(method.response);
        }

        /// <summary>
        /// Sealed, so no subclass can send login to another path.
        /// </summary>
        public override sealed string path
        {
            get { return "/login"; }
        }

        public override bool isEncrypt
        {
            get { return true; }
        }

        public override bool isCompress
        {
            get { return false; }
        }

        public override Dictionary<string, object> GenerateBodyParameter()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The token is read when the body is generated, so it is whatever value is stored at
            // send time.
            param.Add("token", SybeVik.UserToken);
            return param;
        }

        public override Dictionary<string, string> GenerateHeaderParameter()
        {
            var param = new Dictionary<string, string>();
            param.Add("x-app-version", ProjectDefine.BUNDLE_VERSION);
            param.Add("x-platform", "android");
            return param;
        }
    }
}
