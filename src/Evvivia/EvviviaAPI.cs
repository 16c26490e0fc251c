using System;
using System.Collections.Generic;
using Evvivia.Proto;
using UnityEngine;
using UnityEngine.Experimental.Networking;

namespace Evvivia
{
    /// <summary>
    /// The asset server, as the framework asks it:
    /// {serverUrl}{appId}/{version}/revisions/{revision} answers the catalogue revisions after the
    /// given one as a UrlList (each Url: the revision and where its Database lies, absolute or
    /// below serverUrl); bundles and resources lie at {appId}/assetbundles/{objectName} and
    /// {appId}/resources/{objectName} below serverUrl. Catalogues are read with EvmeLor.
    /// </summary>
    internal sealed class EvviviaAPI
    {
        static readonly string Tag = "Evvivia/EvviviaAPI";

        readonly EvviviaSettings _settings;

        public EvviviaAPI(EvviviaSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// The newest revision on the server: that of the last revision after the local one, or
        /// the local one when there is none after it.
        /// </summary>
        public void GetLatestRevision(Action<int, Error> onComplete)
        {
            var localRevision = EvviviaManager.Internal._dataManager.Revision;
            RequestRevisions(localRevision, (urls, err) =>
            {
                if (err != null)
                {
                    onComplete(0, err);
                    return;
                }
                onComplete(urls.Count > 0 ? urls[urls.Count - 1].revision : localRevision, null);
            });
        }

        /// <summary>
        /// Downloads the revisions after currentRevision and applies them to the local database;
        /// from revision 0 the local database is rebuilt from the server's alone.
        /// </summary>
        public void UpdateDatabase(int currentRevision, Action<DownloadError> onComplete)
        {
            RequestRevisions(currentRevision, (urls, err) =>
            {
                if (err != null)
                {
                    onComplete(err);
                    return;
                }
                if (urls.Count == 0 && currentRevision != 0)
                {
                    onComplete(null);
                    return;
                }
                DownloadDatabases(urls, 0, new List<Proto.Database>(urls.Count), currentRevision == 0, onComplete);
            });
        }

        void RequestRevisions(int revision, Action<List<Url>, Error> onComplete)
        {
            var url = string.Format("{0}{1}/{2}/revisions/{3}", _settings.serverUrl, _settings.appId, _settings.version, revision);
            EvviviaManager.Internal._downloader.Request(url, (bytes, err) =>
            {
                if (err != null)
                {
                    onComplete(null, err);
                    return;
                }
                var list = StaticSerializer.Deserialize<UrlList>(bytes);
                if (list == null)
                {
                    onComplete(null, new Error(DownloadErrorCode.NetworkCommunication, "Invalid revision list: url='{0}'", url));
                    return;
                }
                var urls = new List<Url>(list.url);
                urls.Sort((a, b) => a.revision.CompareTo(b.revision));
                onComplete(urls, null);
            }, null);
        }

        void DownloadDatabases(List<Url> urls, int index, List<Proto.Database> databases, bool reset, Action<DownloadError> onComplete)
        {
            if (index == urls.Count)
            {
                onComplete(EvviviaManager.Internal._dataManager.Update(databases, reset));
                return;
            }
            var url = urls[index].url;
            if (!url.Contains("://"))
            {
                url = _settings.serverUrl + url;
            }
            EvviviaManager.Internal._downloader.Request(url, (bytes, err) =>
            {
                if (err != null)
                {
                    onComplete(err);
                    return;
                }
                var database = StaticSerializer.Deserialize<Proto.Database>(bytes);
                if (database == null)
                {
                    onComplete(new Error(DownloadErrorCode.NetworkCommunication, "Invalid database: url='{0}'", url));
                    return;
                }
                EvviviaManager.Logger.LogFormat(Tag, "Database revision {0} received from '{1}'", database.revision, url);
                databases.Add(database);
                DownloadDatabases(urls, index + 1, databases, reset, onComplete);
            }, null);
        }

        /// <summary>
        /// The bundle's URL; with onlyPath, the part below the server (the bundle's cache key,
        /// which stays the same when the server moves).
        /// </summary>
        public string GetAssetBundleUrl(string objectName, bool onlyPath)
        {
            var path = _settings.appId + "/assetbundles/" + objectName;
            return onlyPath ? path : _settings.serverUrl + path;
        }

        string GetResourceUrl(string objectName)
        {
            return _settings.serverUrl + _settings.appId + "/resources/" + objectName;
        }

        public void DownloadAssetBundle(string name, string objectName, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            EvviviaManager.Internal._downloader.RequestAndSave(GetAssetBundleUrl(objectName, false), path, md5, onComplete, onProgress).SetName(name);
        }

        public void DownloadResource(string name, string objectName, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            EvviviaManager.Internal._downloader.RequestAndSave(GetResourceUrl(objectName), path, md5, onComplete, onProgress).SetName(name);
        }

        /// <summary>
        /// Loads the bundle through the engine's own cache, keyed by its path and the caching
        /// version, checked against crc.
        /// </summary>
        public void DownloadAndLoadAssetBundle(string objectName, uint crc, Action<AssetBundle, LoadError> onComplete, Action<ulong, ulong> onProgress)
        {
            var cacheKey = GetAssetBundleUrl(objectName, true);
            EvviviaManager.Internal._downloader.RequestAfterCachingIsReady<DownloadHandlerAssetBundle>(
                GetAssetBundleUrl(objectName, false), null,
                () => new DownloadHandlerAssetBundle(cacheKey, (uint)EvviviaManager.Internal.CachingVersion, crc),
                (handler, err) => onComplete(err == null ? handler.assetBundle : null, err),
                onProgress);
        }
    }
}
