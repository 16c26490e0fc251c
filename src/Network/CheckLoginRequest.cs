/*
 * Request-method object for the login check: an empty method name, a new empty body dictionary on
 * each read, and a plain settable sequence number.
 */
using System.Collections.Generic;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>

    /// ログイン疎通確認APIのリクエストクラスで使う、ゲーム上のリクエストメソッド定義

    /// </summary>

    public class CheckLoginRequest:IApiRequestMethod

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
