/*
 * Downloads a file from a URL or path through Unity's WWW, optionally sending a Basic
 * Authorization header, and exposes the resulting bytes or an ErrorDto. Connect starts the
 * _Connect coroutine on the given manager, and callers then yield WaitForCompletion until
 * isConnecting turns false. _Connect makes up to three attempts and stops at the first one without
 * an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace TalsaRa
{
    /// <summary>
    /// ファイルをHTTP(S)経由でダウンロードするコネクション
    /// Main Thread専用
    /// </summary>
    public class FileDownloadConnection : INetworkConnection
    {
        /// <summary>
        /// Counts total attempts rather than extra retries: the loop runs with retry 0, 1 and 2, so
        /// at most three requests are made.
        /// </summary>
        private const int RETRY_COUNT = 3;

        /// <summary>
        /// ダウンロードファイルパス
        /// </summary>
        private string _filePath = null;
        /// <summary>
        /// Basic認証情報
        /// </summary>
        private string _basicAuth = null;

        /// <summary>
        /// 結果データ
        /// </summary>
        public byte[] data { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">URLもしくはパスを指定</param>
        public FileDownloadConnection(string filePath) : this(filePath, null, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">URLもしくはパスを指定</param>
        /// <param name="basicId">Basic認証ID</param>
        /// <param name="basicPass">Basic認証パスワード</param>
        public FileDownloadConnection(string filePath, string basicId, string basicPass)
        {
            isConnecting = false;

            // ダウンロードファイルパス
            _filePath = filePath;

            // Basic認証情報を設定
            if (!string.IsNullOrEmpty(basicId)) 
            {
                // Joins the credentials as "id:pass" and Base64-encodes them; a null password
                // concatenates as an empty string.
                _basicAuth = NetworkUtility.EncodeBase64(Encoding.ASCII.GetBytes(( basicId + ":" + basicPass )));
            }
        }

        /// <summary>
        /// 接続完了を待ちます。“isConnecting”が“false”になるまで、処理をコルーチン間で待機します。
        /// </summary>
        public IEnumerator WaitForCompletion()
        {
            // If Connect was never called, isConnecting is still false from the constructor, so
            // this ends at once.
            while (isConnecting)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// 接続処理を開始
        /// </summary>
        /// <param name="manager"></param>
        public void Connect(NetworkManager manager)
        {
            error = null;
            // StartCoroutine runs _Connect up to its first yield, so isConnecting is already true
            // when Connect returns.
            manager.StartCoroutine(_Connect());
        }

        private IEnumerator _Connect()
        {
            isConnecting = true;
            // Cleared so that a failed run leaves no bytes from an earlier run.
            data = null;

            // 認証付き取得
            var headers = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(_basicAuth))
            {
                headers["Authorization"] = "Basic " + _basicAuth;
            }

            int retry = 0;
            while (retry < RETRY_COUNT)
            {
                WWW www = null;
                if (headers.Count > 0)
                {
                    www = new WWW(_filePath, null, headers);
                }
                else
                {
                    www = new WWW(_filePath);
                }

                using (www)
                {
                    yield return www;
                    // An empty error counts as success, and break leaves the loop so no further
                    // attempt is made.
                    if (string.IsNullOrEmpty(www.error))
                    {
                        data = www.bytes;
                        error = null;
                        break;
                    }
                    else
                    {
                        // Each failed attempt replaces error, so after three failures only the
                        // last failure is kept.
                        error = new ErrorDto();
                        error.code = "client.server.not_found";
                        error.message = www.url + " : " + www.error;

                        Debug.Log(www.url);
                        Debug.LogError(www.error);
                    }
                }
                retry++;
            }

            isConnecting = false;
        }

        /// <summary>
        /// エラー
        /// </summary>
        public ErrorDto error { get; private set; }

        /// <summary>
        /// 回線が動作中か取得します
        /// </summary>
        public bool isConnecting { get; private set; }
    }
}
