/*
 * Request parameters for the login check at /checklogin. The constructor keeps the given token and
 * wires a CheckLoginResponseAPI to the method's response object, so a successful reply reaches
 * CheckLoginResponse. The body carries both the stored user token and the passed token. The
 * headers carry only version and platform.
 */
using System.Collections.Generic;

using TalsaRa;

using TalsaRa.Proteus;

using CAB;



namespace Network

{

    /// <summary>

    /// ログイン疎通確認API

    /// </summary>

    /// <typeparam name="TDto"></typeparam>

    public class CheckLoginRequestAPI<TDto> : RequestParameterBase<CheckLoginResponseAPI<TDto>, TDto> where TDto : ProteusAPIDto

    {

        string _token;



        public CheckLoginRequestAPI(string token, ApiMethod<TDto> method, bool useCacheKey)

        {

            _token = token;

            response = new CheckLoginResponseAPI<TDto>(method.response);

        }



        /// <summary>
        /// Sealed, so subclasses cannot change the endpoint.
        /// </summary>
        public override sealed string path

        {

            get { return "/checklogin"; }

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
        /// Both keys are always present; a null token is sent as a null value.
        /// </summary>
        public override Dictionary<string, object> GenerateBodyParameter()

        {

            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("token", SybeVik.UserToken);

            param.Add("andapp_id_token", _token);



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
