/*
 * Adds two UnityWebRequest helpers. FastSetUrl calls the non-public InternalSetUrl through
 * reflection when it exists and otherwise falls back to the public url setter.
 * GetDownloadedBytesFromAssetBundle estimates a byte count from downloadProgress and a known
 * length.
 */
using System.Reflection;
using UnityEngine.Experimental.Networking;

namespace Evvivia.Network
{
    static class UnityWebRequestExtensions
    {
        static MethodInfo InternalSetUrlMethod;
        /// <summary>
        /// One argument array reused by every FastSetUrl call.
        /// </summary>
        static object[] InternalSetUrlParams;
        static UnityWebRequestExtensions()
        {
            InternalSetUrlParams = new object[1];
            var type = typeof(UnityWebRequest);
            InternalSetUrlMethod = type.GetMethod("InternalSetUrl", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public static void FastSetUrl(this UnityWebRequest req, string url)
        {
            if (InternalSetUrlMethod != null)
            {
                InternalSetUrlParams[0] = url;
                InternalSetUrlMethod.Invoke(req, InternalSetUrlParams);
            }
            else
            {
                req.url = url; 
            }
        }

        /// <summary>
        /// Example: progress 0.5 with length 4096 gives 2048; any progress with length 0 gives 1; a
        /// finished request gives the full length.
        /// </summary>
        public static ulong GetDownloadedBytesFromAssetBundle(UnityWebRequest req, ulong contentLength)
        {
            var progress = req.downloadProgress;
            if (progress > 0f && contentLength == 0)
            {
                return 1;
            }
            if (req.isDone)
            {
                return contentLength;
            }
            return (ulong)(progress * contentLength);
        }
    }
}
