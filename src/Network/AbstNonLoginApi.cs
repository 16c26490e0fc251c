/*
 * Base class for API calls that work without login. A subclass supplies only path.
 * CreateRequestApi pairs an empty RequestMethod with a ResponseMethod wrapping the caller's
 * onSuccess, then builds a RequestAPI whose ResponseAPI forwards parsed data to that wrapper.
 * RequestAPI fills headers and body with fixed defaults first and then copies the caller's
 * optional entries over them. ResponseAPI.OnError does nothing, so onSuccess is the only way a
 * result gets back to the caller.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using TalsaRa;

using TalsaRa.Proteus;

using CAB;



namespace Network

{

    /// <summary>

    /// ログインしていない状態（未ログイン時やアプリ外部から）でもアクセス可能なAPIの基底クラス

    /// </summary>

    /// <typeparam name="TDto"></typeparam>

    public abstract class AbstNonLoginApi<TDto> where TDto : ProteusAPIDto

    {

        /// <summary>

        /// Reuqestで使用するリクエストのメソッド定義

        /// </summary>

        private class RequestMethod : IApiRequestMethod

        {

            /// <summary>
            /// Gives no method name and an empty body. Each read of body returns a new dictionary,
            /// so nothing written to it is kept.
            /// </summary>
            public string method

            {

                get { return string.Empty; }

            }



            public Dictionary<string, object> body

            {

                get { return new Dictionary<string, object> { }; }

            }

            public int sequence { get; set; }

        }



        /// <summary>

        /// Responseで使用するリクエストのメソッド定義

        /// </summary>

        private class ResponseMethod : IApiResponseMethod<TDto>

        {

            System.Action<TDto> _onSuccess;



            public ResponseMethod(System.Action<TDto> onSuccess)

            {

                _onSuccess = onSuccess;

            }



            /// <summary>
            /// A null onSuccess is allowed; the response is then dropped.
            /// </summary>
            public void OnSuccess(TDto response)

            {

                if (_onSuccess != null)

                {

                    _onSuccess(response);

                }

            }



            /// <summary>
            /// TDto is constrained to a class type, so this returns null.
            /// </summary>
            public TDto DebugResponse()

            {

                return default(TDto);

            }

        }



        /// <summary>
        /// Stores the path and the caller's optional headers and body; they are only read when the
        /// parameters are generated.
        /// </summary>
        public class RequestAPI : RequestParameterBase<ResponseAPI, TDto>

        {

            private string _path;

            private Dictionary<string, string> _optionalHeader;

            private Dictionary<string, string> _optionalBody;



            public RequestAPI(string path, ApiMethod<TDto> method, bool useCacheKey, Dictionary<string, string> header, Dictionary<string, string> body)

            {

                _path = path;

                _optionalHeader = header;

                _optionalBody = body;



                // The response side takes the ResponseMethod from the ApiMethod, which links
                // replies to onSuccess.
                response = new ResponseAPI(method.response);

            }



            public override string path

            {

                get { return _path; }

            }



            /// <summary>
            /// Requests are sent encrypted and uncompressed.
            /// </summary>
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
                // Base64-encodes the digest, so the key differs from call to call.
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

                // The defaults go in first and the caller's pairs are assigned with the indexer,
                // so a duplicate key overwrites instead of throwing. Example: optional body
                // {token: t2, a: 1} sends token t2 and a 1.
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("token", SybeVik.UserToken);



                if (_optionalBody != null)

                {

                    foreach (var pair in _optionalBody)

                    {

                        param[pair.Key] = pair.Value;

                    }

                }



                return param;

            }

            

            /// <summary>

            /// ヘッダのパラメータ生成

            /// </summary>

            /// <returns></returns>

            public override Dictionary<string, string> GenerateHeaderParameter()

            {

                // Follows the same order as the body: version, platform and device token first,
                // then the caller's headers, which win on any clashing key.
                Dictionary<string, string> param = new Dictionary<string, string>();

                param.Add("x-app-version", ProjectDefine.BUNDLE_VERSION);

                param.Add("x-platform", xPlatform);

                param.Add("x-device-token", GrowthbeatManager.GetDeviceToken());



                if (_optionalHeader != null)

                {

                    foreach (var pair in _optionalHeader)

                    {

                        param[pair.Key] = pair.Value;

                    }

                }



                return param;

            }

            #endregion

        }



        /// <summary>

        /// ログイン不要APIのレスポンスクラス

        /// </summary>

        public class ResponseAPI : ResponseParameterBase<TDto>

        {

            /// <summary>
            /// Receives the ResponseMethod built in CreateRequestApi.
            /// </summary>
            IApiResponseMethod<TDto> settingResponse;



            public ResponseAPI(IApiResponseMethod<TDto> loginResponse)

            {

                this.settingResponse = loginResponse;

            }



            /// <summary>
            /// Hands the received dto to the game's response method.
            /// </summary>
            protected override void OnSuccess()
            {
                settingResponse.OnSuccess(data);
            }

            /// <summary>
            /// Left empty without calling the base, so a failed call sends nothing toward the
            /// caller from this class.
            /// </summary>
            protected override void OnError()

            {

            }

        }



        /// <summary>

        /// リクエストのクラスを生成する

        /// </summary>

        /// <param name="onSuccess"></param>

        /// <returns></returns>

        public RequestAPI CreateRequestApi(System.Action<TDto> onSuccess, bool enableCache, Dictionary<string, string> header, Dictionary<string, string> body)

        {

            // Builds a new request and response method pair on each call, so every request carries
            // its own onSuccess.
            ApiMethod<TDto> method = new ApiMethod<TDto>(new RequestMethod(), new ResponseMethod(onSuccess));



            // Reads the subclass's path once here and stores it in the request.
            return new RequestAPI(path, method, enableCache, header, body);

        }



        /// <summary>

        /// Gets the path.

        /// </summary>

        /// <value>The path.</value>

        abstract public string path { get; }

    }

}
