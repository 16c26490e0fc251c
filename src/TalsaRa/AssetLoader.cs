/*
 * Wraps one Evvivia asset-bundle load per component. Load or LoadMainAsset first goes through
 * _Load, which unloads any earlier request, then builds a nested loading object that asks
 * EvviviaManager for the bundle. When Evvivia reports completion, LoadComplete either releases the
 * bundle at once (if Unload came first) or stores the IAssetOperator and hands off to the
 * subclass. That subclass either calls back with only a success flag or first loads a main asset
 * of type T. The stored operator then serves later LoadFromAssetBundle calls, and OnDestroy or a
 * new load calls Unload to cancel or release the request.
 */
using System.Collections;
using UnityEngine;
using Evvivia;
using System.Text;

namespace TalsaRa
{
    public class AssetLoader : MonoBehaviour
    {
        /// <summary>
        /// The one request this component owns; replacing or dropping it always goes through Unload
        /// on the old object first.
        /// </summary>
        private LoadingObjectBase _loadingObject = null;

        /// <summary>
        /// Holds the state of one bundle request from Load until release; isLoading, _unloaded and
        /// _useEvvivia together decide whether LoadComplete, Unload or the asset variant's
        /// OnLoadEnd releases the bundle.
        /// </summary>
        abstract class LoadingObjectBase
        {
            private string _assetName;
            protected bool _useEvvivia = true;
            /// <summary>
            /// Set by Unload and never cleared, so any later completion sees the request as
            /// abandoned.
            /// </summary>
            protected bool _unloaded = false;
            /// <summary>
            /// Evvivia's id for the queued request; -1 before Load and after completion, which
            /// SetTopPriority uses to skip the call.
            /// </summary>
            protected int _loadRequestId = -1;
            /// <summary>
            /// Filled in LoadComplete and cleared by Unload; null means no bundle contents can be
            /// read.
            /// </summary>
            protected IAssetOperator _operator = null;

            public LoadingObjectBase(string loadingAssetName)
            {
                _assetName = loadingAssetName;
                this.isLoading = true;
                _unloaded = false;
                _loadRequestId = -1;
                _operator = null;
            }

            /// <summary>
            /// True from construction until LoadComplete; the asset variant sets it true again
            /// while it loads its main asset and false in its OnLoadEnd.
            /// </summary>
            public bool isLoading { get; protected set; }
            public string assetName { get { return _assetName; } }
            public string[] allAssetNames
            {
                // Before completion or after Unload this gives an empty array rather than null.
                get { return (_operator == null ? new string[] { } : _operator.GetAllAssetNames()); }
            }

            public void Load()
            {
                // LoadComplete is passed as Evvivia's completion callback and receives the
                // operator and an error, null on success.
                _loadRequestId = EvviviaManager.LoadAssetBundle(this.assetName, LoadComplete);
            }

            public void SetTopPriority()
            {
                if (_loadRequestId < 0) return;

                EvviviaManager.SetTopPriorityLoadingAssetBundle(_loadRequestId);
            }

            protected abstract void OnPostLoadComplete(IAssetOperator opr, LoadError err);

            protected void LoadComplete(IAssetOperator opr, LoadError err)
            {
                // Clearing the id means SetTopPriority does nothing once loading has ended.
                isLoading = false;
                _loadRequestId = -1;
                if (err != null)
                {
                    Debug.LogWarningFormat("Evvivia Load Fail: assetName={0}, code={1}, message={2}", this.assetName, err.Code, err.Message);
                    // From here on the bundle is treated as not held by Evvivia, so it is never
                    // released or cancelled.
                    _useEvvivia = false;
                }
                // Unload already ran while loading, so the bundle is released now and
                // OnPostLoadComplete is skipped, meaning no callback is made. Example: Load,
                // Unload, then a successful completion gives isLoading false, _unloaded true and
                // _useEvvivia true, so CheckUnload is true.
                if (CheckUnload())
                {
                    EvviviaManager.UnloadAssetBundle(this.assetName);
                    return;
                }

                // The operator is stored even when err is set; after a failed load with Unload
                // already called, CheckUnload is false, so the subclass still runs and handles the
                // cancel itself.
                _operator = opr;
                OnPostLoadComplete(opr, err);
            }

            public void Unload()
            {
                // Dropping the operator here stops LoadFromAssetBundle reads at once, even while
                // the bundle is still held.
                _unloaded = true;
                _operator = null;
                // Once loading has ended the bundle is released now; while still loading, the
                // release is left to LoadComplete or to the asset variant's OnLoadEnd.
                if (CheckUnload())
                {
                    EvviviaManager.UnloadAssetBundle(this.assetName);
                    return;
                }
                else if (this.isLoading && _useEvvivia)
                {
                    // Cancelling only applies to a request still queued with Evvivia; after a failure
                    // _useEvvivia is false and nothing is cancelled or released.
                    EvviviaManager.CancelLoadingAssetBundle(_loadRequestId);
                }
            }

            /// <summary>
            /// The bundle is released only once loading has ended, Unload was requested, and Evvivia
            /// actually served it.
            /// </summary>
            private bool CheckUnload()
            {
                return (!this.isLoading && _unloaded && _useEvvivia);
            }

            /// <summary>
            /// Synchronous read from the stored operator; gives null before completion or after
            /// Unload.
            /// </summary>
            public T LoadFromAssetBundle<T>(string contentName) where T : Object
            {
                if (_operator == null)
                {
                    Debug.LogWarning("Please call LoadMainAsset");
                    return null;
                }
                return _operator.LoadAsset<T>(contentName);
            }

            /// <summary>
            /// The callback gets false and null when there is no operator; otherwise success means
            /// the request produced a non-null asset.
            /// </summary>
            public IEnumerator LoadASyncFromAssetBundle<T>(string contentName, LoadCallback<T> callback) where T : Object
            {
                if (_operator == null)
                {
                    Debug.LogWarning("Please call LoadMainAsset");
                    callback(false, null);
                    yield break;
                }

                var req = _operator.LoadAssetAsync<T>(contentName);
                yield return req;
                callback(req.asset != null, req.asset);
            }
        }

        /// <summary>
        /// Variant that only reports whether the bundle itself loaded; the callback is dropped
        /// after one call.
        /// </summary>
        class LoadingObject : LoadingObjectBase
        {
            private LoadCallbackNoAsset _callback;

            public LoadingObject(string loadingAssetName, LoadCallbackNoAsset callback)
                : base(loadingAssetName)
            {
                _callback = callback;
            }

            protected override void OnPostLoadComplete(IAssetOperator opr, LoadError err)
            {
                OnLoadEnd(err == null);
            }

            protected void OnLoadEnd(bool isSuccess)
            {
                // After Unload the callback is not called at all, only a warning is logged.
                if (_unloaded)
                {
                    Debug.LogWarning("Load Canceled. " + this.assetName);
                    return;
                }

                if (_callback != null)
                {
                    _callback(isSuccess);
                    _callback = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Variant that, after the bundle, loads an asset named like the bundle as T, falling back
        /// to Resources when the bundle failed, and hands it to the callback.
        /// </summary>
        class LoadingObjectWithAsset<T> : LoadingObjectBase where T : Object
        {
            private LoadCallback<T> _callback;

            public LoadingObjectWithAsset(string loadingAssetName, LoadCallback<T> callback)
                : base(loadingAssetName)
            {
                _callback = callback;
            }

            protected override void OnPostLoadComplete(IAssetOperator opr, LoadError err)
            {
                // Runs on Evvivia's executor so the coroutine keeps going even if this loader's
                // GameObject is destroyed.
                EvviviaManager.Internal._loadExecutor.StartCoroutine(this.LoadAssetAsync(err == null));
            }

            protected IEnumerator LoadAssetAsync(bool isSuccess)
            {
                // Marks the object as loading again for the asset phase, so an Unload now takes
                // the cancel path and the release is left to OnLoadEnd.
                this.isLoading = true;
                if (!isSuccess) // ロードに失敗しているならリソースを試す
                {
                    yield return this.LoadAssetAsyncFromResource(isSuccess);
                    yield break;
                }
                yield return this.LoadAssetAsyncFromAssetBundle(isSuccess);
            }

            protected IEnumerator LoadAssetAsyncFromResource(bool isSuccess)
            {
                // Looks up a Resources path equal to the bundle name; the as T cast turns an asset
                // of another type into null.
                ResourceRequest req = Resources.LoadAsync<T>(assetName);
                yield return req;
                Object resources = req.asset as T;
                if (resources != null)
                {
                    this.OnLoadEnd(true, resources as T);
                    yield break;
                }

                // Nothing found in Resources: isSuccess is false here, so the bundle step skips
                // loading and ends with a failure and a null asset.
                yield return this.LoadAssetAsyncFromAssetBundle(isSuccess);
            }

            protected IEnumerator LoadAssetAsyncFromAssetBundle(bool isSuccess)
            {
                // Stays null when the bundle failed, when the operator is missing, or when the
                // asset is not in the bundle.
                T asset = null;
                if (isSuccess)
                {
                    if (_operator == null)
                    {
                        Debug.LogError("AssetLoader: unknown error"); // ここのルートに来たらおかしい
                    }
                    else
                    {
                        var req = _operator.LoadAssetAsync<T>(assetName);
                        yield return req;
                        // Unload during the asset request ends with failure and a null asset even
                        // if the request found one.
                        if (_unloaded)
                        {
                            this.OnLoadEnd(false, null);
                            yield break; // キャンセルの可能性あり
                        }
                        asset = req.asset;
                    }
                }

                // Logs the requested type and bundle name followed by every asset name in the
                // bundle, to help spot a name mismatch; skipped when there is no operator.
                if (asset == null && _operator != null)
                {
                    var sb = new StringBuilder();
                    sb.AppendFormat("AssetNull({0}, {1}):", typeof(T).Name, this.assetName);
                    foreach (var i in _operator.GetAllAssetNames())
                    {
                        sb.AppendLine(i);
                    }
                    Debug.LogError(sb.ToString());
                }

                // isSuccess reflects only the bundle load, so a true flag can come with a null
                // asset.
                OnLoadEnd(isSuccess, asset);
            }

            /// <summary>
            /// Ends the asset phase; with _unloaded set it releases the bundle itself, because
            /// Unload saw isLoading true and left the release to this method.
            /// </summary>
            protected void OnLoadEnd(bool isSuccess, T asset)
            {
                this.isLoading = false;
                if (_unloaded)
                {
                    Debug.LogWarning("Load Canceled. " + this.assetName);
                    if (_useEvvivia)
                    {
                        EvviviaManager.UnloadAssetBundle(this.assetName);
                    }
                    // コンテンツ読み込み前にアンロード呼び出しているケースがあるのでコールバック!!
                    if (_callback != null)
                    {
                        _callback(isSuccess, asset);
                        _callback = null;
                    }
                    return;
                }
                if (_callback != null)
                {
                    _callback(isSuccess, asset);
                    _callback = null;
                }
            }
        }

        public string assetName
        {
            get { return _loadingObject == null ? string.Empty : _loadingObject.assetName; }
        }
        public string[] allAssetNames
        {
            get { return (_loadingObject == null ? new string[] { } : _loadingObject.allAssetNames); }
        }

        public delegate void LoadCallbackNoAsset(bool isSuccess);
        public delegate void LoadCallback<T>(bool isSuccess, T asset) where T : Object;

        /// <summary>
        /// Also true during the main-asset phase of LoadMainAsset, not only while the bundle itself
        /// loads.
        /// </summary>
        public bool IsLoading { get { return (_loadingObject != null && _loadingObject.isLoading); } }

        /// <summary>
        /// Shared first step of both load methods: the old request is unloaded before the name is
        /// checked, so an empty name still cancels or releases what was loaded and leaves nothing
        /// loaded.
        /// </summary>
        bool _Load(string assetName)
        {
            if (_loadingObject != null)
            {
                _loadingObject.Unload();
                _loadingObject = null;
            }
            if (string.IsNullOrEmpty(assetName))
            {
                Debug.LogWarning("AssetLoader: assetName is empty");
                return false;
            }
            return true;
        }

        public void Load(string assetName, LoadCallbackNoAsset callback)
        {
            // Returns without calling the callback when the name is null or empty.
            if (!this._Load(assetName)) return;
            _loadingObject = new LoadingObject(assetName, callback);
            _loadingObject.Load();
        }

        /// <summary>
        /// The main asset is read from the bundle under the bundle's own name, or from Resources if
        /// the bundle fails.
        /// </summary>
        public void LoadMainAsset<T>(string assetName, LoadCallback<T> callback) where T : Object
        {
            if (!this._Load(assetName)) return;
            _loadingObject = new LoadingObjectWithAsset<T>(assetName, callback);
            _loadingObject.Load();
        }

        public void SetLoadingTopPriority()
        {
            if (_loadingObject != null) _loadingObject.SetTopPriority();
        }

        /// <summary>
        /// Destroying the GameObject cancels or releases the bundle; a main-asset coroutine already
        /// running on Evvivia's executor continues and still calls back.
        /// </summary>
        void OnDestroy()
        {
            if (_loadingObject != null)
            {
                _loadingObject.Unload();
                _loadingObject = null;
            }
        }

        /// <summary>
        /// Reads synchronously from the current bundle; null both when nothing was requested and
        /// when the bundle has not finished loading.
        /// </summary>
        public T LoadFromAssetBundle<T>(string contentName) where T : Object
        {
            if (_loadingObject != null)
            {
                return _loadingObject.LoadFromAssetBundle<T>(contentName);
            }
            Debug.LogErrorFormat("AssetBundle not loaded. {0}", contentName);
            return null;
        }

        public void LoadASyncFromAssetBundle<T>(string contentName, LoadCallback<T> callback) where T : Object
        {
            if (_loadingObject != null)
            {
                // Uses Evvivia's executor, so the callback may arrive after this component is
                // destroyed.
                EvviviaManager.Internal._loadExecutor.StartCoroutine(_loadingObject.LoadASyncFromAssetBundle(contentName, callback));
            }
            else
            {
                Debug.LogErrorFormat("AssetBundle not loaded. {0}", contentName);
                // Called at once, synchronously, with false and null when no load was started.
                callback(false, null);
            }
        }
    }
}
