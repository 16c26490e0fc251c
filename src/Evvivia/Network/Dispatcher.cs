/*
 * Builds download requests on one of two transports: Unity's UnityWebRequest or the .NET
 * HttpWebRequest. CreateRequest turns an optional raw body into an upload-handler factory and
 * always takes the Unity path. Handlers are passed as factories because each Execute builds a
 * fresh one, so a retried request never reuses a disposed handler.
 */
using UnityEngine.Experimental.Networking;
using UnityEngine;
using System;
using Evvivia.Loader;
using System.Net;
using Evvivia.Util;
using System.Diagnostics;

namespace Evvivia.Network
{
    static class Dispatcher
    {
        public static IDownloadRequest CreateUnityRequest<T>(string url,
                                                             WebHeaderCollection header,
                                                             Func<T> downloadHandlerFactory,
                                                             Func<UploadHandler> uploadHandlerFactory,
                                                             Action<T, Error> onComplete,
                                                             Action<ulong, ulong> onProgress)
            where T : DownloadHandler
        {
            return new UnityDownloadRequest<T>(url, header, downloadHandlerFactory, uploadHandlerFactory, onComplete, onProgress);
        }

        public static IDownloadRequest CreateHttpRequest<T>(string url,
                                                            WebHeaderCollection header,
                                                            Func<T> downloadHandlerFactory,
                                                            IUploadHandler uploadHandler,
                                                            Action<T, Error> onComplete,
                                                            Action<ulong, ulong> onProgress)
            where T : IDownloadHandler
        {
            return new HttpDownloadRequest<T>(url, header, downloadHandlerFactory, uploadHandler, onComplete, onProgress);
        }

        /// <summary>
        /// With null requestData no upload handler is made; otherwise each attempt wraps the same
        /// array in a new UploadHandlerRaw.
        /// </summary>
        public static IDownloadRequest CreateRequest<T>(string url,
                                                        WebHeaderCollection header,
                                                        Func<T> downloadHandlerFactory,
                                                        byte[] requestData,
                                                        Action<T, Error> onComplete,
                                                        Action<ulong, ulong> onProgress)
            where T : DownloadHandler
        {
            Func<UploadHandler> requestDataFactory = null;
            if (requestData != null)
            {
                requestDataFactory = () => new UploadHandlerRaw(requestData);
            }
            return CreateUnityRequest<T>(url, header, downloadHandlerFactory, requestDataFactory, onComplete, onProgress);
        }

        public static Func<DownloadHandlerBuffer> DownloadHanderBufferFactory()
        {
            return () => new DownloadHandlerBuffer();
        }

        /// <summary>
        /// Calls are removed at compile time unless ENABLE_HTTP_WEBREQ is defined where they are
        /// made; the value sets ServicePointManager's default per-host connection limit used by
        /// HttpWebRequest.
        /// </summary>
        [Conditional("ENABLE_HTTP_WEBREQ")]
        public static void SetConnectionLimit(int limit)
        {
            System.Net.ServicePointManager.DefaultConnectionLimit = limit;
        }
    }
}
