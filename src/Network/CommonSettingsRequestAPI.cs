/*
 * Request parameters for the common settings call at /setting. The constructor only wires a
 * CommonSettingsResponseAPI to the method's response object. The body holds just the user token.
 * The headers add version, platform and device token, and both dictionaries are built fresh on
 * every call.
 */
using System.Collections.Generic;

using TalsaRa;

using TalsaRa.Proteus;

using CAB;



namespace Network

{

    public class CommonSettingsRequestAPI<TDto> : RequestParameterBase<CommonSettingsResponseAPI<TDto>, TDto> where TDto : ProteusAPIDto

    {

        public CommonSettingsRequestAPI(ApiMethod<TDto> method, bool useCacheKey)

        {

            response = new CommonSettingsResponseAPI<TDto>(method.response);

        }



        /// <summary>
        /// Sealed, so subclasses cannot change the endpoint.
        /// </summary>
        public override sealed string path

        {

            get { return "/setting"; }

        }



        public override bool isEncrypt

        {

            get { return true; }

        }



        public override bool isCompress

        {

            get { return false; }

        }



        #region パラメータ



        /// <summary>
        /// A constant platform value, sent as x-platform.
        /// </summary>
        private string xPlatform

        {

            get

            {

                return "android";

            }

        }



        /// <summary>

        ///  レスポンスをキャッシュするためのキーを作成

        /// </summary>

        private string CreateCacheKey()

        {

            // Hashes eight random characters plus the local Unix time with SHA-256 and
            // Base64-encodes the digest, so each call yields a different key.
            var raw = NetworkUtility.GenerateRandomString(8) + TimeUtility.GetLocalUnix();

            var hash = NetworkUtility.GetHash(raw, HashType.SHA256);



            return NetworkUtility.EncodeBase64(hash);

        }



        /// <summary>

        /// ボディのパラメータ生成

        /// </summary>

        /// <returns></returns>

        public override Dictionary<string, object> GenerateBodyParameter()

        {

            // Uses a single fixed key; nothing from a caller is merged in.
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("token", SybeVik.UserToken);

            return param;

        }



        /// <summary>

        /// ヘッダのパラメータ生成

        /// </summary>

        /// <returns></returns>

        public override Dictionary<string, string> GenerateHeaderParameter()

        {

            // Unlike the login check and migration requests, this call also sends the device
            // token.
            var param = new Dictionary<string, string>();

            param.Add("x-app-version", ProjectDefine.BUNDLE_VERSION);

            param.Add("x-platform", xPlatform);

            param.Add("x-device-token", GrowthbeatManager.GetDeviceToken());



            return param;

        }

        #endregion

    }

}
