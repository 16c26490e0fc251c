/*
 * Loads cached resource files as bytes, text, textures or audio clips. The base class supplies the
 * download and cache checking; this subclass maps items to resource buckets and file names and
 * calls the resource download API. A public load wraps the callback, looks up the item and queues
 * a ResourceLoadRequest on the load executor. That request later makes sure the file is
 * downloaded, then runs LoadLocalResource, which reads the stored file through WWW and converts it
 * to the requested type.
 */
using System;
using Evvivia.Caching;
using Evvivia.Data;
using UnityEngine;
using Executor = Evvivia.Loader.EvviviaLoadExecutor;
using Manager = Evvivia.EvviviaManager;
using Loader = Evvivia.Loader;

namespace Evvivia.Loader
{
    internal sealed class EvviviaResourceLoader : EvviviaBaseLoader,
        ILoader<byte[]>,
        ILoader<string>,
        ILoader<Texture2D>,
        ILoader<AudioClip>,
        ILoader,
        IResourceLoader
    {
        public EvviviaResourceLoader(EvviviaCaching caching) : base(caching) { }

        protected override Item GetItemByName(string name)
        {
            return Manager.Internal._dataManager.GetResourceItemByName(name, false);
        }

        protected override void Download(string name, string objectName, string path, string md5, Action<Error> onComplete, Action<ulong, ulong> onProgress)
        {
            Manager.Internal._evviviaAPI.DownloadResource(name, objectName, path, md5, onComplete, onProgress);
        }

        protected override string GetStorageBucket(Item data)
        {
            return _caching.GetResourceBucket(data);
        }

        protected override string GetStorageFileName(Item data)
        {
            return _caching.GetResourceFileName(data);
        }

        /// <summary>
        /// This generic method backs the four typed overloads. A missing item fails at once with a
        /// database-not-found error, and nothing is queued.
        /// </summary>
        private void LoadFromCacheOrDownload<T>(string resourceName, Action<T, LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            var item = GetItemByName(resourceName);
            var safeOnComplete = onComplete.TrySafeWrap();
            if (item == null)
            {
                safeOnComplete(default(T), Error.CreateDatabaseNotFoundError(resourceName));
                return;
            }
            // The request gets the wrapped callback, so every later step driven by the executor
            // reports through it.
            var request = new Loader.ResourceLoadRequest<T>(this, item, safeOnComplete, onProgress);
            Manager.Internal._loadExecutor.Request(request);
        }

        /// <summary>
        /// This coroutine is run by ResourceLoadRequest.Execute once the download step has finished
        /// without error. It does no downloading itself and reads whatever is stored at the
        /// bucket's file path.
        /// </summary>
        internal System.Collections.IEnumerator LoadLocalResource<T>(Item data, Action<T> onComplete)
        {
            var bucket = GetStorageBucket(data);
            var filePath = _caching.GetStorageFilePath(bucket, GetStorageFileName(data));

            // The reference date is refreshed before the read starts, whether or not the read then
            // succeeds.
            _caching.UpdateReferenceDate(bucket);

            var www = new WWW("file://" + filePath);
            Type t = typeof(T);
            // For AudioClip the coroutine does not wait on the WWW and reads audioClip straight
            // away. Every other type waits for the request to finish before its property is read.
            if (t != typeof(AudioClip))
            {
                yield return www;
            }

            // T is matched by exact type. Any T other than the four listed leaves obj null before
            // the cast to T.
            object obj = null;
            if (t == typeof(byte[]))
            {
                obj = www.bytes;
            }
            else if (t == typeof(string))
            {
                obj = www.text;
            }
            else if (t == typeof(Texture2D))
            {
                obj = www.texture;
            }
            else if (t == typeof(AudioClip))
            {
                obj = www.audioClip;
            }
            onComplete((T)obj);
        }

        /// <summary>
        /// These typed overloads satisfy the ILoader&lt;T&gt; interfaces and all delegate to the
        /// generic method with the matching T.
        /// </summary>
        public void LoadFromCacheOrDownload(string resourceName, Action<byte[], LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            LoadFromCacheOrDownload<byte[]>(resourceName, onComplete, onProgress);
        }

        public void LoadFromCacheOrDownload(string resourceName, Action<string, LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            LoadFromCacheOrDownload<string>(resourceName, onComplete, onProgress);
        }

        public void LoadFromCacheOrDownload(string resourceName, Action<Texture2D, LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            LoadFromCacheOrDownload<Texture2D>(resourceName, onComplete, onProgress);
        }

        public void LoadFromCacheOrDownload(string resourceName, Action<AudioClip, LoadError> onComplete,
            OnDownloadProgress onProgress = null)
        {
            LoadFromCacheOrDownload<AudioClip>(resourceName, onComplete, onProgress);
        }

        void ILoader.PreDownload(string name, Action<DownloadError> onComplete, OnDownloadProgress onProgress = null)
        {
            base.PreDownload(name, onComplete, onProgress);
        }

        bool ILoader.CanDownloadWithoutLoad => base.CanDownloadWithoutLoad;
    }
}
