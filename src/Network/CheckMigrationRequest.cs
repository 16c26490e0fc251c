/*
 * Request-method object for account migration: an empty method name, a new empty body dictionary
 * on each read, and a settable sequence.
 */
using System.Collections.Generic;

using TalsaRa.Proteus;



namespace Network

{

    /// <summary>

    ///  アカウント引き継ぎAPI用リクエスト

    /// </summary>

    public class CheckMigrationRequest:IApiRequestMethod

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
