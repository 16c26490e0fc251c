/*
 * Request-method object for the inquiry call: an empty method name, a new empty body dictionary on
 * each read, and a settable sequence.
 */
using System.Collections.Generic;
using TalsaRa.Proteus;

namespace Network
{
    /// <summary>
    /// お問い合わせAPIのリクエストメソッド定義
    /// </summary>
    public class InquiryRequest : IApiRequestMethod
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
