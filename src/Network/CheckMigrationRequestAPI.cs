/*
 * Request parameters for account migration at /checkmigration. The constructor stores the token,
 * migration id and password, and wires a CheckMigrationResponseAPI to the method's response
 * object. Unlike the other requests here, the body leaves out the stored user token. The passed
 * token, id and password make up the whole body, and the headers hold only version and platform.
 */
using TalsaRa;

using TalsaRa.Proteus;

using CAB;

using System.Collections.Generic;



namespace Network

{

    /// <summary>

    /// アカウント引き継ぎAPI

    /// </summary>

    /// <typeparam name="TDto"></typeparam>

    public class CheckMigrationRequestAPI<TDto> : RequestParameterBase<CheckMigrationResponseAPI<TDto>,TDto> where TDto:ProteusAPIDto

    {

        /// <summary>
        /// These are protected, so subclasses can read the credentials when building their own
        /// parameters.
        /// </summary>
        protected string token;// ユーザーID

        protected string id;// 移転ID

        protected string password;// 移転PASS



        public CheckMigrationRequestAPI(string token, string id, string password, ApiMethod<TDto> method, bool useCacheKey)

        {

            this.token = token;

            this.id = id;

            this.password = password;



            this.response = new CheckMigrationResponseAPI<TDto>(method.response);

        }



        public override sealed string path

        {

            get { return "/checkmigration"; }

        }



        public override bool isEncrypt

        {

            get { return true; }

        }



        public override bool isCompress

        {

            get { return false; }

        }



        /// <summary>
        /// Sends the token under andapp_id_token, the same key the login check uses.
        /// </summary>
        public override Dictionary<string, object> GenerateBodyParameter()

        {

            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("andapp_id_token", token);

            param.Add("device_migration_id", id);

            param.Add("device_migration_pass", password);



            return param;

        }



        public override Dictionary<string, string> GenerateHeaderParameter()

        {

            var param = new Dictionary<string, string>();



            param.Add("x-app-version", ProjectDefine.BUNDLE_VERSION);

            param.Add("x-platform", xPlatform);



            return param;

        }



        private string xPlatform

        {

            get

            {

                return "android";

            }

        }

    }

}
