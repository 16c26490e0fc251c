/*
 * Loads one Unity asset bundle through EvviviaManager and hands out assets from it, caching each
 * requested asset by name. A request first waits until the manager is ready and any bundle load in
 * flight has finished. It then starts the bundle load if needed and, once an IAssetOperator
 * arrives, loads the asset asynchronously. On the first successful bundle load, every entry of the
 * inspector request list is also loaded in order and reported through its own event. Coroutines
 * run on the manager's executor rather than on this component, so OnDestroy sets a flag that
 * running loads check, and it either cancels a pending bundle load or unloads the operator.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Evvivia
{
    public sealed class AssetLoader : MonoBehaviour
    {
        /// <summary>
        /// Log tag passed to EvviviaManager.Logger when an asset name cannot be parsed.
        /// </summary>
        private static readonly string Tag = "Evvivia/AssetLoader";
        /// <summary>
        /// Dictionary key and operator path used for the bundle's main asset.
        /// CreateTypeDifferedError shows it as "mainAsset" in messages.
        /// </summary>
        private static readonly string ImplicitMainAssetName = string.Empty;

        /// <summary>
        /// Bundle passed to EvviviaManager.LoadAssetBundle. Setup can change it only while the
        /// status is still BeforeLoad.
        /// </summary>
        [SerializeField]
        private string _assetBundleName;

        /// <summary>
        /// Read only by AutoStart, which Start calls. It also needs a non-empty bundle name.
        /// </summary>
        [Header("AssetBudle load when Start Methods. If defined AssetBundle Name.")]
        [SerializeField]
        private bool _autoLoad;

        // Number of key is assetname
        [SerializeField]
        private RequestAssetData[] _requestAssetData;

        /// <summary>
        /// Read-only view of the serialized bundle name.
        /// </summary>
        public string AssetBundleName { get { return _assetBundleName; } }

        /// <summary>
        /// Status of the bundle, not of single assets. It starts at BeforeLoad, the enum default,
        /// and Unload returns it there.
        /// </summary>
        private LoadState _assetBundleLoadStatus;

        /// <summary>
        /// Set only when the bundle load succeeds and released by Unload. Every asset request goes
        /// through it.
        /// </summary>
        private IAssetOperator _operator;
        /// <summary>
        /// Needed because coroutines live on the manager's executor and keep running after this
        /// object is destroyed.
        /// </summary>
        private bool _isDestroyed;

        [Header("[Low Level] LoadAssetBundle complete.")]
        [SerializeField]
        private LoadAssetBundleCompleteEvent _onCompleteLoadAssetBundle;

        /// <summary>
        /// Cache of every asset request keyed by the name the caller passed, not the stripped file
        /// name. An entry is added as soon as a load starts, so a second request for the same name
        /// waits on it instead of loading again.
        /// </summary>
        private Dictionary<string, AssetData> _assetDictionary = new Dictionary<string, AssetData>(1);
        /// <summary>
        /// Id returned by EvviviaManager.LoadAssetBundle. It is used to raise priority or cancel,
        /// and -1 means no request is held.
        /// </summary>
        private int _requestId = -1;

        public bool Setup(string assetBundleName)
        {
            // Once loading has started, failed or been cancelled, the bundle name is fixed until
            // Unload resets the status.
            if (_assetBundleLoadStatus != LoadState.BeforeLoad)
            {
                // 無効なリクエスト
                return false;
            }

            _assetBundleName = assetBundleName;

            return true;
        }

        /// <summary>
        /// 生アセットバンドルのロード実行完了
        /// </summary>
        /// <param name="onComplete"></param>
        public void SetCompleteLoadAssetBundle(UnityAction<IAssetOperator, LoadError> onComplete)
        {
            // Drops every earlier listener, so at most the one callback given here is called.
            // Passing null just clears it.
            if (_onCompleteLoadAssetBundle != null)
            {
                _onCompleteLoadAssetBundle.RemoveAllListeners();
            }
            if (onComplete != null)
            {
                if (_onCompleteLoadAssetBundle == null)
                {
                    _onCompleteLoadAssetBundle = new LoadAssetBundleCompleteEvent();
                }
                _onCompleteLoadAssetBundle.AddListener(onComplete);
            }
        }

        /// <summary>
        /// メインアセットの取得
        /// </summary>
        public void LoadAsset<T>(System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            // Goes through _LoadAsset directly because the public overload rejects this key.
            _LoadAsset(ImplicitMainAssetName, onComplete);
        }

        /// <summary>
        /// 任意アセットの取得
        /// </summary>
        public void LoadAsset<T>(string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            if (string.IsNullOrEmpty(assetName))
            {
                onComplete.Call(null, new Error("evvivia.asset_loader.incorrect_name", "Asset name is empty!"));
                return;
            }
            _LoadAsset(assetName, onComplete);
        }

        /// <summary>
        /// Picks the short path when the bundle is ready. Any other state, including Fail, goes
        /// through _LoadAssetBundle, which may start the bundle load again.
        /// </summary>
        private void _LoadAsset<T>(string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            if (_assetBundleLoadStatus == LoadState.Loaded)
            {
                // すでにロードは完了している
                StartCoroutine(_LoadAssetAsync(assetName, onComplete));
            }
            else
            {
                // すぐにロード、もしくはロード開始を待つ
                StartCoroutine(_LoadAssetBundle(assetName, onComplete));
            }
        }

        /// <summary>
        /// 既にロードが完了したメインオブジェクトの取得
        /// </summary>
        public T GetAsset<T>() where T : Object
        {
            // With exactly one cached entry it returns that entry whatever its key, so a loader
            // that fetched one named asset also answers here. It yields null if the type differs.
            if (_assetDictionary.Count == 1)
            {
                return _assetDictionary.First().Value.asset as T;
            }

            return GetAsset<T>(ImplicitMainAssetName);
        }

        /// <summary>
        /// 既にロードが完了した任意アセットの取得
        /// </summary>
        public T GetAsset<T>(string assetName) where T : Object
        {
            AssetData data = null;
            if (_assetDictionary.TryGetValue(assetName, out data))
            {
                return data.asset as T;
            }
            return null;
        }

        /// <summary>
        /// アセットバンドルのロードを、キュー内最優先にする
        /// </summary>
        public bool SetLoadingTopPriority()
        {
            // Priority can only be changed for a request the manager is still processing.
            if (_assetBundleLoadStatus != AssetLoader.LoadState.Loading)
            {
                return false;
            }
            return EvviviaManager.SetTopPriorityLoadingAssetBundle(_requestId);
        }

        private bool CancelLoadingAssetBundle()
        {
            // Cancelling is possible before the load starts or while it runs. From BeforeLoad it
            // only marks Cancel, so a later _StartLoadAssetBundle reports a cancel error instead
            // of loading.
            if (_assetBundleLoadStatus == AssetLoader.LoadState.Loading || _assetBundleLoadStatus == AssetLoader.LoadState.BeforeLoad)
            {
                var cancelFlag = true;

                // 現在ロード中
                if (_assetBundleLoadStatus == AssetLoader.LoadState.Loading)
                {
                    // ローダにキャンセルしてもらう
                    cancelFlag = EvviviaManager.CancelLoadingAssetBundle(_requestId);

                    _requestId = -1;
                }

                // キャンセル状態に移行
                _assetBundleLoadStatus = AssetLoader.LoadState.Cancel;

                // True tells OnDestroy that no operator exists yet, so it skips Unload.
                return cancelFlag;
            }
            return false;
        }

        private void Unload()
        {
            // Does nothing if no bundle was loaded, leaving the status and cache as they are.
            if (_operator != null)
            {
                _operator.Unload();
                _operator = null;
                _assetBundleLoadStatus = LoadState.BeforeLoad;
                _assetDictionary.Clear();
            }
        }

        /// <summary>
        /// Callback from the manager for the bundle load. It records the outcome, notifies the
        /// requester, and on success continues with the asset loads.
        /// </summary>
        private void OnCompleteAssetBundle<T>(string assetName, System.Action<T, AssetLoaderError> onComplete, IAssetOperator opr, LoadError error) where T : Object
        {
            if (error != null)
            {
                // Fail is not treated as terminal. The next request passes the wait loops and
                // starts a new bundle load.
                _assetBundleLoadStatus = AssetLoader.LoadState.Fail;
                onComplete.Call(null, (AssetLoaderError)error);
            }
            else
            {
                _assetBundleLoadStatus = AssetLoader.LoadState.Loaded;
                _operator = opr;

                // ロード成功したので依存リクエストロード待ち
                StartCoroutine(_LoadAssetAsyncIncludeOtherRequest(assetName, onComplete));
            }

            // Fires after the requester's callback, on both success and failure.
            _onCompleteLoadAssetBundle.Call(opr, error);
        }

        private IEnumerator _StartLoadAssetBundle<T>(string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            if (_assetBundleLoadStatus == AssetLoader.LoadState.Cancel)
            {
                // Reached when the component was destroyed before the manager became ready.
                onComplete.Call(null, new Error("evvivia.load.cancel", "Cancel before loading:{0}", _assetBundleName));
                yield break;
            }

            // Set before the manager call so that other requests waiting in _LoadAssetBundle keep
            // looping instead of starting a second bundle load.
            _assetBundleLoadStatus = AssetLoader.LoadState.Loading;

            // ロード開始
            _requestId = EvviviaManager.LoadAssetBundle(_assetBundleName, (opr, error) =>
            {
                // Only this first requester's asset name travels with the bundle callback.
                // Requests that waited in _LoadAssetBundle load their own assets after the status
                // becomes Loaded.
                OnCompleteAssetBundle(assetName, onComplete, opr, error);
            }, null);

        }

        private IEnumerator _LoadAssetBundle<T>(string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            // 初期化されるまで待つ
            while (!EvviviaManager.Internal.IsReady)
            {
                // Yielding 0 resumes on the next frame.
                yield return 0;
            }

            // ロード中のアセットバンドルがある場合は、完了するまで待つ
            while (_assetBundleLoadStatus == AssetLoader.LoadState.Loading)
            {
                yield return 0;
            }

            // 既にロード完了している場合は、アセット取得開始
            if (_assetBundleLoadStatus == LoadState.Loaded)
            {
                // A null name comes from AutoStart and asks for no single asset. The request list
                // is handled by the first successful bundle load.
                if (assetName != null)
                {
                    yield return _LoadAssetAsync(assetName, onComplete);
                }
                yield break;
            }

            yield return _StartLoadAssetBundle(assetName, onComplete);
        }

        /// <summary>
        /// Runs once per successful bundle load: first the requester's asset, then each listed
        /// asset in array order, one finishing before the next starts.
        /// </summary>
        private IEnumerator _LoadAssetAsyncIncludeOtherRequest<T>(string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            // 最初の対象アセットのロード開始
            if (assetName != null)
            {
                yield return _LoadAssetAsync(assetName, onComplete);
            }

            // リストに登録された他のアセットのロードを開始
            if (_requestAssetData != null)
            {
                for (int i = 0; i < _requestAssetData.Length; i++)
                {
                    // Checked between entries so that destruction stops the remaining list loads.
                    if (_isDestroyed)
                    {
                        yield break;
                    }
                    // Loaded as Object, so list entries never get a type-differed error, only name
                    // or cancel errors.
                    yield return _LoadAssetAsync<Object>(_requestAssetData[i].name, (obj, error) =>
                    {
                        _requestAssetData[i].onCompleteEvent.Call(obj, error);
                    });
                }
            }
        }

        /// <summary>
        /// Builds the error for an asset whose actual type is not T. For example, asking for
        /// Texture2D when the asset is a GameObject reports both type names.
        /// </summary>
        private static AssetLoaderError CreateTypeDifferedError<T>(string name, Object obj) where T : Object
        {
            if (name == ImplicitMainAssetName)
            {
                name = "mainAsset";
            }
            var error = new Error("evvivia.asset_loader.type_differed", "{0} is type differed - Actual Type[{1}] (Parameter Type[{2}])", name, obj.GetType().ToString(), typeof(T).ToString());
            return error;
        }

        // ロード中を取得して終了するまで待つ
        private IEnumerator _WaitLoadAssetBundle<T>(AssetData data, string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            // Another request already created this entry and is loading it. It polls every frame
            // until the state is settled.
            while (data.state == LoadState.Loading || data.state == LoadState.BeforeLoad)
            {
                yield return 0;
            }
            // ロードを待っている他のロード実行からの呼び出し
            if (data.state == LoadState.Loaded)
            {
                // Each waiter casts with its own T. An entry cached as Loaded with a type error
                // can still satisfy a waiter that asks for a matching type.
                T obj = data.asset as T;
                AssetLoaderError error = null;
                if (obj == null)
                {
                    error = CreateTypeDifferedError<T>(assetName, data.asset);
                }
                onComplete.Call(obj, error);
            }
            else
            {
                onComplete.Call(null, data.error);
            }
        }

        // エラーチェック
        private void _AfterOfLoadAsset<T>(string assetName, AssetData data, LoadRequest<Object> req, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            var obj = req.asset;
            T asset = obj as T;
            AssetLoaderError error = null;

            // Null after the cast has two cases. A non-null object is a type mismatch and is kept
            // in the cache as Loaded. A null object means nothing with that name was found and the
            // entry becomes Fail.
            if (asset == null)
            {
                if (obj != null)
                {
                    error = CreateTypeDifferedError<T>(assetName, obj);
                }
                else
                {
                    error = new Error("evvivia.asset_loader.incorrect_name", "{0} - request asset name: {1}", _assetBundleName, assetName);
                }
                data.Fail(error, obj);
            }
            else
            {
                data.Success(obj);
            }

            onComplete.Call(asset, error);
        }

        private IEnumerator _LoadAssetAsync<T>(string assetName, System.Action<T, AssetLoaderError> onComplete) where T : Object
        {
            AssetData data;

            // Cached or in-flight names never reach the operator a second time. This includes
            // earlier failures, which are returned from the cache.
            if (_assetDictionary.TryGetValue(assetName, out data))
            {
                // ロード中を取得して終了するまで待つ
                yield return _WaitLoadAssetBundle(data, assetName, onComplete);
                yield break;
            }
            // 要求対象物だけロード
            LoadRequest<Object> req;
            if (assetName != ImplicitMainAssetName)
            {
                // シミュレーションと実機のパスを合わせるため
                string fileName;
                try
                {
                    // Keeps only the last path segment, so "ui/icons/star.png" asks the operator
                    // for "star.png". The cache still uses the full string.
                    fileName = Path.GetFileName(assetName);
                }
                catch (System.ArgumentException e)
                {
                    EvviviaManager.Logger.LogError(Tag, "Incorrect name[" + assetName + "] : " + e);
                    fileName = null;
                }
                if (string.IsNullOrEmpty(fileName))
                {
                    // Returns without caching, so a later call with the same name tries again.
                    onComplete.Call(null, new Error("evvivia.asset_loader.incorrect_name", "{0} - name: {1}", assetName, fileName));
                    yield break;
                }
                // The operator is not null here, because this method is entered only after the
                // status is Loaded.
                req = _operator.LoadAssetAsync<Object>(fileName);
            }
            else
            {
                req = _operator.LoadAssetAsync<Object>();
            }
            if (req == null)
            {
                // No cache entry is created, so this failure is not remembered.
                onComplete.Call(null, new Error("evvivia.asset_loader.incorrect_name", "{0} - LoadAssetAsync return null! request name:{1}", _assetBundleName, assetName));
                yield break;
            }

            data = new AssetData();
            _assetDictionary.Add(assetName, data);
            // Marked Loading before the first yield so that concurrent requests for this name wait
            // in _WaitLoadAssetBundle.
            data.state = LoadState.Loading;

            // A request that is already done is handled in the same frame without yielding.
            if (!req.isDone)
            {
                yield return req;
            }

            // 強制的にアンロードされていた場合
            if (_isDestroyed)
            {
                AssetLoaderError cancelError = new Error("evvivia.load.cancel", "Loading asset is canceled: AB={0}, asset={1}", _assetBundleName, assetName);
                // The cache entry also fails so that waiters on it are released with the cancel
                // error.
                data.Fail(cancelError);
                onComplete.Call(null, cancelError);
                yield break;
            }

            _AfterOfLoadAsset(assetName, data, req, onComplete);
        }

        // ロード開始
        private void AutoStart()
        {
            if (!_autoLoad)
            {
                return;
            }
            if (string.IsNullOrEmpty(_assetBundleName))
            {
                return;
            }

            // 任意アセット / メインアセットを読み込む
            if (_requestAssetData == null || _requestAssetData.Length == 0)
            {
                // With no request list, the bundle's main asset is loaded. Otherwise a null name
                // loads only the listed assets after the bundle arrives.
                _LoadAsset<Object>(ImplicitMainAssetName, null);
            }
            else
            {
                // アセットバンドル全体を読み込む
                _LoadAsset<Object>(null, null);
            }
        }

        private void Start()
        {
            AutoStart();
        }

        private void OnDestroy()
        {
            // Set before cancelling so that coroutines see it at their next check.
            _isDestroyed = true;

            // A cancelled or never-started load has no operator to release. A loaded, failed or
            // already cancelled bundle falls through to Unload.
            if (CancelLoadingAssetBundle())
            {
                return;
            }

            Unload();
        }

        [System.Serializable]
        public enum LoadState
        {
            /// <summary>
            /// Shared by the bundle status and each cached asset's AssetData.
            /// </summary>
            BeforeLoad,
            Loading,
            Loaded,
            Fail,
            Cancel,
        }

        [System.Serializable]
        private sealed class AssetData
        {
            public LoadState state;
            public Object asset;
            public AssetLoaderError error;

            public void Success(Object asset)
            {
                Set(LoadState.Loaded, asset, null);
            }

            /// <summary>
            /// An asset passed along with an error is stored as Loaded, which keeps a wrongly typed
            /// asset usable by other callers. Without an asset the state is Fail.
            /// </summary>
            public void Fail(AssetLoaderError error, Object asset = null)
            {
                Set(asset != null ? LoadState.Loaded : LoadState.Fail, asset, error);
            }

            public void Set(LoadState state, Object asset, AssetLoaderError error)
            {
                this.state = state;
                this.asset = asset;
                this.error = error;
            }
        }

        [System.Serializable]
        private sealed class LoadAssetCompleteEvent : UnityEvent<Object, AssetLoaderError> { }

        [System.Serializable]
        private sealed class RequestAssetData
        {
            /// <summary>
            /// Passed to _LoadAssetAsync as the asset name, with the same path stripping and
            /// caching as named requests.
            /// </summary>
            public string name;
            /// <summary>
            /// Receives the asset as Object, or the error, once the bundle has loaded.
            /// </summary>
            public LoadAssetCompleteEvent onCompleteEvent;
        }

        [System.Serializable]
        private sealed class LoadAssetBundleCompleteEvent : UnityEvent<IAssetOperator, LoadError> { }

        /// <summary>
        /// MonoBehaviourなどからのStartCoroutine を回避する
        /// </summary>
        /// <remarks>
        /// MonoBehaviourがDisableになるとStartCoroutineが使えなくなるので
        /// 中立のGameObjectにコルーチンを引き受ける.
        /// </remarks>
        public void StartCoroutine(IEnumerator coroutine)
        {
            // Hides MonoBehaviour.StartCoroutine, so each coroutine started in this class runs on
            // the manager's executor and outlives this component.
            EvviviaManager.Internal._loadExecutor.StartCoroutine(coroutine);
        }

        public void StopCoroutine(IEnumerator coroutine)
        {
            // Needs the same IEnumerator instance that was passed to StartCoroutine on the
            // executor.
            EvviviaManager.Internal._loadExecutor.StopCoroutine(coroutine);
        }
    }
}
