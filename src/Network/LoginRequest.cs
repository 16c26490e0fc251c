/*
 * Request-method object for login: an empty method name, a new empty body dictionary on each read,
 * and a settable sequence.
 */
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Network
{
    /// <summary>
    /// ログインAPIのリクエストメソッド定義
    /// </summary>
    public class LoginRequest : IApiRequestMethod
    {
        public string method {
            get {
                return string.Empty;
            }
        }

        public Dictionary<string, object> body {
            get {
                return new Dictionary<string, object> { };
            }
        }

        public int sequence { get; set; }
    }
}
