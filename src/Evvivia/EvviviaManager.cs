#region --- Using Directives ---

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evvivia.Loader;

#endregion


namespace Evvivia
{
    /// <summary>
    /// Static facade over the content system. Setup must run first, because the other members use
    /// Internal fields that stay null until then; for example, LoadAssetBundle would throw a
    /// NullReferenceException.
    /// </summary>
    public static class EvviviaManager
    {
        // Version
        public static readonly string Version = "1.1.10";

        static readonly string Tag = "Evvivia/EvviviaManager";
        static readonly string GameObjectName = "Evvivia";

        static GameObject _evviviaGameObject;

        static bool _isSetup = false;
        static EvviviaSettings _settings = null;
        static Asset.AssetBundleManager _assetBundleManager = null;

        public static ICaching Caching {
            get { return Internal._caching; }
        }

        /// <summary>
        /// 디버그에 사용할 로거.
        /// </summary>
        public static ILogger Logger { get; set; } = Debug.logger;

        /// <summary>
        /// AssetBundle을 로딩하는데 사용할 로더.
        /// Evvivia.Setup 에서 캐시에 맞게 설정 된다.
        /// </summary>
        public static ILoader<AssetBundle> AssetBundleLoader { get; private set; }

        /// <summary>
        /// 리소스를 로딩하는데 사용할 로더.
        /// Evvivia.Setup 에서 캐시에 맞게 설정 된다.
        /// </summary>
        public static IResourceLoader ResourceLoader { get; private set; }

        /// <summary>
        /// 로컬 DB에 접근 할 수 있는 Database 객체
        /// </summary>
        public static IDatabase Database { get; private set; }

        public static IExecutor DownloadExecutor { get; private set; }
        public static IExecutor LoadExecutor { get; private set; }

        /// <summary>
        /// 게임 시작 후 자동 혹은 수동 DB 업데이트 시각
        /// </summary>
        public static DateTime DbUpdateTimeAfterStartup { get; private set; }

        /// <summary>
        /// 현재 DB의 리비전.
        /// </summary>
        public static int DbRevision { get { return Internal._dataManager.Revision; } }

        /// <summary>
        /// 삭제 된 번들, 리소스 허용 여부
        /// </summary>
        public static bool AllowDeleted { get; set; } = false;

        /// <summary>
        /// 다운로드 실패 핸들러
        /// </summary>
        /// <remarks>
        /// 다운로드를 시도 한 후 실패하면 이 핸들러를 호출하여 실패 처리를 결정합니다.
        /// </remarks>
        public static DownloadErrorHandler DownloadErrorInteceptor { get; set; } = null;

        /// <summary>
        /// 프레임워크를 초기화 합니다.
        /// </summary>
        /// <param name="settings">프레임워크에 사용 할 설정</param>
        /// <param name="reset">강제 초기화 플래그</param>
        /// <remarks>초기화는 단 한번만 진행 되며, 추가 호출 시 최초 설정이 유지 됩니다.</remarks>
        /// <returns>초기화 여부</returns>
        public static bool Setup(EvviviaSettings settings, bool reset = false)
        {
            // A repeat call without reset returns false and keeps the first settings.
            if (_isSetup && !reset)
            {
                return false;
            }

            if (settings == null)
            {
                Logger.LogError(Tag, "Settings not found!");
                return false;
            }

            EvviviaSettings prevSettings;
            // Components are added only on the first setup, so a reset reuses them instead of
            // adding a second Downloader, LoadExecutor or AssetBundleManager to the same
            // GameObject. On the first call prevSettings equals settings, so the caching block
            // below runs only because _caching is still null.
            if (!_isSetup)
            {
                _isSetup = true;
                prevSettings = settings;

                // add components for managing life-cycle
                Internal._downloader = Internal.EvviviaGameObject.AddComponent<Loader.Downloader>();
                DownloadExecutor = Internal._downloader;

                Internal._loadExecutor = Internal.EvviviaGameObject.AddComponent<Loader.EvviviaLoadExecutor>();
                LoadExecutor = Internal._loadExecutor;

                _assetBundleManager = Internal.EvviviaGameObject.AddComponent<Asset.AssetBundleManager>();
            }
            else
            {
                prevSettings = _settings;
            }

            // Five arguments are passed, and appId fills the {4} slot.
            Logger.LogFormat(Tag, "Setup {4} with: version={0}, max DL={1}, max Load={2}, caching type={3}", settings.version, settings.maxParallelDownload, settings.maxParallelLoad, settings.cachingType, settings.appId);

            _settings = settings;

            // init data manager
            Data.AESCrypt aes = null;
            // A null or empty key passes a null AESCrypt, so the local data is not encrypted.
            if (!string.IsNullOrEmpty(settings.aesKey))
            {
                aes = new Data.AESCrypt(settings.aesKey);
            }
            
            // The data manager is rebuilt on every accepted Setup, including a reset, so Database
            // and DbRevision follow the new appId and version.
            Internal._dataManager = new Data.DataManager(settings.appId, settings.version, aes);
            Database = Internal._dataManager;

            // init api
            Internal._evviviaAPI = new EvviviaAPI(_settings);

            // Caching and loaders are rebuilt only on first use or when the caching type changes.
            // A reset with the same type keeps the existing caching and loaders.
            if (Internal._caching == null || _settings.cachingType != prevSettings.cachingType)
            {
                switch (_settings.cachingType)
                {
                    case CachingType.UnityDefault:
                        {
                            Internal._caching = new Evvivia.Caching.UnityCaching();
                            AssetBundleLoader = new UnityAssetBundleLoader();
                            // In this mode there is no resource loader, so callers must handle
                            // ResourceLoader being null.
                            ResourceLoader = null;
                            break;
                        }

                    case CachingType.EvviviaAutoDelete:
                    case CachingType.EvviviaFullCache:
                        {
                            // The flag is true only for EvviviaAutoDelete. Both Evvivia types share one
                            // EvviviaCaching instance with their two loaders.
                            var caching = new Evvivia.Caching.EvviviaCaching(_settings, _settings.cachingType == CachingType.EvviviaAutoDelete);
                            Internal._caching = caching;
                            AssetBundleLoader = new EvviviaAssetBundleLoader(caching);
                            ResourceLoader = new EvviviaResourceLoader(caching);
                            break;
                        }

                    // By the time this throws, _settings, the data manager and the API have
                    // already been replaced.
                    default:
                        throw new NotImplementedException();
                }
            }

            // These limits are applied on every accepted Setup, so a reset updates them even when
            // caching is kept.
            _assetBundleManager.DefaultUnloadAll = _settings.unloadAll;
            Internal._downloader.MaxParallel = _settings.maxParallelDownload;
            Internal._loadExecutor.MaxParallel = _settings.maxParallelLoad;
            return true;
        }

        /// <summary>
        /// 로컬 DB를 업데이트 합니다.
        /// </summary>
        /// <param name="onComplete">완료 후 호출 할 핸들러</param>
        /// <param name="reset">리셋 후 서버의 모든 DB 데이터를 받아옵니다.</param>
        public static void StartDbUpdate(Action<DownloadError> onComplete, bool reset = false)
        {
            // Revision 0 asks for all server data rather than only changes since the local
            // revision.
            var currentRevision = reset ? 0 : Internal._dataManager.Revision;
            Internal._evviviaAPI.UpdateDatabase(currentRevision, err =>
            {
                if (err == null)
                {
                    // The timestamp is set only on success and uses local time.
                    DbUpdateTimeAfterStartup = DateTime.Now;
                }
                onComplete.TrySafeInvoke(err);
            });
        }

        /// <summary>
        /// 로컬 DB가 서버의 DB와 일치하는지 체크 합니다.
        /// </summary>
        /// <param name="onComplete">완료 후 호출 할 핸들러. [true: 로컬 DB와 서버의 DB가 일치], [false: 로컬 DB와 서버의 DB가 불일치], [int: 서버의 DB 리비전], [ref: 성공 여부[성공이지만 True/False 확인 불가일 경우 Null]]</param>
        /// <remarks>DB 업데이트와 관계 없이, DB 버전 체크만 수행합니다.</remarks>
        public static void IsLatestDb(Action<bool, int, DownloadError> onComplete)
        {
            Internal._evviviaAPI.GetLatestRevision((serverRevision, err) =>
            {
                if (err != null)
                {
                    // When the check fails, the caller is told the data is latest, with revision
                    // 0, so play can continue on cached data.
                    onComplete.TrySafeInvoke(true /* try playing cached data */, 0, (DownloadError)err);
                    return;
                }

                var latest = serverRevision == DbRevision;
                // A server revision of zero or below is treated as up to date.
                if (serverRevision <= 0)
                {
                    // if invalid server revision, return true
                    latest = true;
                }
                onComplete.TrySafeInvoke(latest, serverRevision, null);
            });
        }

        /// <summary>
        /// 지정된 이름에 해당하는 에셋번들을 로딩합니다.
        /// </summary>
        /// <param name="name">로딩 할 에셋번들 이름</param>
        /// <param name="onComplete">완료 시 실행 할 핸들러 [ref Asset Opr, ref LoadError]</param>
        /// <param name="onProgress">진행도 갱신 시 실행 될 핸들러 [0-1]</param>
        /// <returns>로딩 할 에셋번들의 <t>AssetBundleManager</t> 내에서의 ID</returns>
        /// <remarks>
        /// 실패 시 <paramref name="onError"/>가 호출되고, 그렇지 않으면 <paramref name="onComplete"/>이 불립니다.
        /// 로딩 할 에셋번들의 모든 의존성도 함께 로딩이 끝난 다음에 <paramref name="onComplete"/>가 호출됩니다.
        /// <paramref name="onProgress"/> 는 의존성이 포함된 진행도를 리턴합니다.
        /// </remarks>
        public static int LoadAssetBundle(string name, Action<IAssetOperator, LoadError> onComplete, OnDownloadProgress onProgress = null)
        {
            var item = Internal._dataManager.GetAssetBundleItemByName(name);
            if (item == null)
            {
                // An unknown name completes synchronously with an error, and -1 is returned
                // because no request was made.
                onComplete.TrySafeInvoke(null, (LoadError)Error.CreateDatabaseNotFoundError(name));
                return -1;
            }

            return _assetBundleManager.LoadAssetBundle(item, onComplete.TrySafeWrap(), onProgress);
        }

        /// <summary>
        /// 지정된 이름 테이블에 해당하는 에셋번들을 순차적으로 로딩합니다.
        /// </summary>
        /// <param name="names">로딩 할 에셋번들 이름 테이블</param>
        /// <param name="onPartialComplete">로딩이 완료 됨에 따라 호출 될 핸들러 [ref name, ref Asset Opr, ref LoadError ]</param>
        /// <param name="onComplete">로딩 테이블의 에셋 로딩이 모두 완료 되었을 때 호출 될 핸들러</param>
        /// <param name="onProgress">진행도 갱신 시 실행 될 핸들러 [0-1]</param>
        /// <returns>로딩 할 에셋번들의 <t>AssetBundleManager</t> 내에서의 ID</returns>
        /// <remarks>
        /// 실패 시 <paramref name="onPartialComplete"/>가 오류 정보를 포함해서 호출되고, 그렇지 않으면 <paramref name="onPartialComplete"/>이 불립니다.
        /// 로딩 할 에셋번들의 모든 의존성도 함께 로딩이 끝났음에 <paramref name="onPartialComplete"/>가 호출됩니다.
        /// </remarks>
        public static int[] LoadAssetBundle(IList<string> names, Action<string, IAssetOperator, LoadError> onPartialComplete, Action onComplete, OnDownloadProgress onProgress = null)
        {
            // Each completion, including a synchronous not-found error, counts once, and
            // onComplete fires when the count reaches len. With an empty list onComplete is
            // called at once.
            var len = names.Count;
            var completedCount = 0;
            var loadRequestIDs = new int[len];
            if (len == 0)
            {
                onComplete.Call();
            }

            for (var i = 0; i < len; ++i)
            {
                var name = names[i];
                // name is declared inside the loop, so each callback reports its own bundle name.
                loadRequestIDs[i] = LoadAssetBundle(name, (opr, err) =>
                {
                    completedCount += 1;

                    // call partial-handler
                    onPartialComplete.Call(name, opr, err);

                    // check whether all complete
                    if (completedCount == len)
                    {
                        onComplete.Call();
                    }
                }, onProgress);
            }

            return loadRequestIDs;
        }

        /// <summary>
        /// 지정된 ID에 해당하는 에셋번들 로딩을 취소합니다.
        /// </summary>
        /// <param name="loadRequestID">로딩을 취소 할 요청의 ID. <see cref="LoadAssetBundle(string, Action{IAssetOperator, LoadError}, OnDownloadProgress)"/> 함수가 리턴한 값을 사용합니다. </param>
        /// <returns>취소를 동반한 정리 작업이 수반됬기에 즉시 실행됬는지 여부</returns>
        /// <remarks>
        /// 이미 언로드 되었을 경우 False를 리턴합니다.
        /// 취소하고자 하는 에셋번들이 이미 로딩이 완료되었을 경우, <t>UnloadAssetBundle</t> 함수를 사용합니다.
        /// </remarks>
        public static bool CancelLoadingAssetBundle(int loadRequestID)
        {
            return _assetBundleManager.CancelLoadingAssetBundle(loadRequestID);
        }
        
        /// <summary>
        /// 해당 오브젝트 번들을 최우선순위로 높입니다.
        /// </summary>
        /// <param name="loadRequestID"></param>
        /// <returns>True, if success; otherwise false.</returns>
        public static bool SetTopPriorityLoadingAssetBundle(int loadRequestID)
        {
            return _assetBundleManager.SetRequestTopPriority(loadRequestID);
        }

        /// <summary>
        /// 지정된 이름에 해당하는 에셋번들을 언로딩하여 메모리에서 해제합니다.
        /// </summary>
        /// <param name="name">언로드 할 에셋번들 이름</param>
        /// <returns>에셋번들이 실제로 메모리에서 해제되었는지 여부</returns>
        /// <remarks>
        /// 에셋의 로딩은 중복으로 일어날 수 있고,
        /// 다른 에셋번들의 의존성으로 인해, 로딩 시 생성된 에셋번들은
        /// 그 에셋번들이 필요없음이 명시적으로 명확하지 않으면 언로드될 수 없습니다.
        /// 즉, 메모리에서 해제되지 않을 수 있으나 해당 에셋번들에 대한 로딩 요구는 사라지기에, 문제가 없습니다.
        /// </remarks>
        public static bool UnloadAssetBundle(string name)
        {
            return _assetBundleManager.UnloadAssetBundle(name);
        }

        /// <summary>
        /// 지정된 이름에 해당하는 에셋번들의 캐시를 삭제합니다.
        /// </summary>
        /// <param name="name">삭제 할 에셋번들 캐시 이름</param>
        /// <returns>캐시가 실제로 삭제되었는지 여부</returns>
        /// <remarks>이름에 해당하는 에셋번들이 메모리에 로딩되어있는 경우, 함수는 항상 False를 리턴합니다.</remarks>
        public static bool DeleteAssetBundleCache(string name)
        {
            // A bundle that is loaded in memory keeps its cache, and false is returned.
            if (_assetBundleManager.IsLoaded(name))
            {
                return false;
            }
            return Internal._caching.DeleteAssetBundleCached(name);
        }

        /// <summary>
        /// 지정된 이름에 해당하는 리소스의 캐시를 삭제합니다.
        /// </summary>
        /// <param name="name">삭제 할 리소스 캐시 이름</param>
        /// <returns>캐시가 실제로 삭제되었는지 여부</returns>
        /// <remarks>Resource는 Load에 ubload가 수행되지 않기에 기존처럼 캐쉬 조건 없이 삭제합니다.</remarks>
        public static bool DeleteResourceCache(string name)
        {
            return Internal._caching.DeleteResourceCached(name);
        }

        /// <summary>
        /// 사용하지 않는 캐시(번들,리소스)를 모두 삭제합니다.
        /// </summary>
        public static void DeleteAllUnused()
        {
            // Results are ignored, so bundles that are still loaded are skipped silently and keep
            // their cache.
            var deletedBundles = Internal._dataManager.GetDeletedAssetBundleItems();
            foreach (var item in deletedBundles)
            {
                DeleteAssetBundleCache(item.name);
            }
            
            var deletedResources = Internal._dataManager.GetDeletedResourceItems();
            foreach (var item in deletedResources)
            {
                DeleteResourceCache(item.name);
            }
        }

        /// <summary>
        /// 지정된 이름에 해당하는 에셋번들이 존재하는지 여부를 리턴합니다.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>존재하면 True, 그렇지 않으면 False</returns>
        public static bool IsAssetBundleExists(string assetBundleName)
        {
            var item = Internal._dataManager.GetAssetBundleItemByName(assetBundleName, true);
            // A record must exist and also be IsValid to count.
            return item != null && item.IsValid;
        }

        /// <summary>
        /// 지정된 이름에 해당하는 리소스가 존재하는지 여부를 리턴합니다.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>존재하면 True, 그렇지 않으면 False</returns>
        public static bool IsResourceExists(string resourceName)
        {
            var item = Internal._dataManager.GetResourceItemByName(resourceName, true);
            return item != null && item.IsValid;
        }

        /// <summary>
        /// 지정된 Asset Bundle Tag의 Asset Bundle 이름을 리턴합니다.
        /// </summary>
        /// <param name="tag">Asset Bundle 태그</param>
        /// <param name="includeDependencies">의존성 포함 여부</param>
        /// <returns>Asset Bundle 이름 테이블</returns>
        public static HashSet<string> GetAssetBundleNamesByTag(string tag, bool includeDependencies = true)
        {
            // One static array is reused to avoid allocating, and it is overwritten on every call.
            _sharedSingleString[0] = tag;
            return GetAssetBundleNamesByTag(_sharedSingleString, includeDependencies);
        }

        /// <summary>
        /// 지정된 Asset Bundle Tag들의 Asset Bundle 이름을 리턴합니다.
        /// </summary>
        /// <param name="tags">Asset Bundle 태그 테이블</param>
        /// <param name="includeDependencies">의존성 포함 여부</param>
        /// <returns>Asset Bundle 이름 테이블</returns>
        public static HashSet<string> GetAssetBundleNamesByTag(string[] tags, bool includeDependencies = true)
        {
            var items = Internal._dataManager.GetAssetBundleItemsByTag(tags);
            // The HashSet removes duplicates when several tagged bundles share a dependency.
            var results = new HashSet<string>(items.Select(data => data.name));

            if (includeDependencies)
            {
                foreach (var bundle in items)
                {
                    // easy algorithm with linq;
                    results.UnionWith(bundle.FlatDependencies.Select(i => i.name));
                }
            }

            return results;
        }

        /// <summary>
        /// 해당 AssetBundle의 모든 Dependency 이름을 리턴합니다.
        /// </summary>
        /// <param name="name">AssetBundle 이름</param>
        /// <returns>Dependency 이름 테이블</returns>
        public static string[] GetAllDependenciesOfAssetBundle(string name)
        {
            var item = Internal._dataManager.GetAssetBundleItemByName(name);
            if (item == null)
            {
                Logger.LogWarning(Tag, string.Format("GetAllDependenciesOfAssetBundle: '{0}' does not exsists in local database", name));
                // A missing bundle returns null, not an empty array.
                return null;
            }
            return item.AllDependentNames;
        }

        /// <summary>
        /// 지정된 Resource Tag의 Resource 이름을 리턴합니다.
        /// </summary>
        /// <param name="tag">Resource 태그</param>
        /// <returns>Resource 이름 테이블</returns>
        public static HashSet<string> GetResourceNamesByTag(string tag)
        {
            _sharedSingleString[0] = tag;
            return GetResourceNamesByTag(_sharedSingleString);
        }

        /// <summary>
        /// 지정된 Resource Tag들의 Resource 이름을 리턴합니다.
        /// </summary>
        /// <param name="tags">Resource 태그 테이블</param>
        /// <returns>Resource 이름 테이블</returns>
        public static HashSet<string> GetResourceNamesByTag(string[] tags)
        {
            var items = Internal._dataManager.GetResourceItemsByTag(tags);
            return new HashSet<string>(items.Select(data => data.name));
        }

        /// <summary>
        /// 해당 Asset Bundle들을 다운받기 위한 사이즈를 리턴합니다. (with Flatten Dependencies)
        /// </summary>
        /// <param name="names">Asset Bundle 테이블</param>
        /// <returns>다운받는데 필요한 바이트 용량</returns>
        public static long GetTotalAssetBundlesSizeToDownload(IList<string> names)
        {
            // names_added spans the requested names and their dependencies, so a shared bundle is
            // counted once. For example, A (10) and B (20) both depend on C (5), and nothing is
            // cached: the total is 10 + 5 + 20 = 35, not 40.
            var sum = 0L;
            var names_added = new HashSet<string>();
            foreach (var name in names)
            {
                var item = Internal._dataManager.GetAssetBundleItemByName(name);
                // Unknown or invalid names add 0 and raise no error.
                if (item == null || item.IsValid == false)
                {
                    // invalid name
                    continue;
                }

                if (names_added.Contains(item.name))
                {
                    // duplicated
                    continue;
                }

                sum += GetAssetBundleSizeToDownload(item);
                names_added.Add(item.name);

                foreach (var dependency in item.FlatDependencies)
                {
                    if (names_added.Contains(dependency.name))
                    {
                        // duplicated
                        continue;
                    }
                    sum += GetAssetBundleSizeToDownload(dependency);
                    names_added.Add(dependency.name);
                }
            }
            return sum;
        }

        /// <summary>
        /// 해당 Asset Bundle을 다운 받기 위해 필요한 사이즈를 리턴합니다.
        /// </summary>
        /// <param name="item">Asset Bundle 항목</param>
        /// <returns>다운받는데 필요한 바이트 용량</returns>
        static int GetAssetBundleSizeToDownload(Data.Item item)
        {
            // A bundle whose latest version is cached costs 0; otherwise its full item.size is
            // counted. Values are per-item ints, summed into a long by the caller.
            return Internal._caching.IsLatestAssetBundleCached(item) == false ? item.size : 0;
        }

        /// <summary>
        /// 해당 Resource들을 다운받기 위한 사이즈를 리턴합니다.
        /// </summary>
        /// <param name="names">Resource 테이블</param>
        /// <returns>다운받는데 필요한 바이트 용량</returns>
        public static long GetTotalResourcesSizeToDownload(IList<string> names)
        {
            // Unlike bundles, resources are not deduplicated, so a repeated name is counted each
            // time.
            var sum = 0L;
            foreach (var name in names)
            {
                var item = Internal._dataManager.GetResourceItemByName(name);
                if (item == null || item.IsValid == false)
                {
                    // invalid name
                    continue;
                }

                sum += GetResourceSizeToDownload(item);
            }
            return sum;
        }

        /// <summary>
        /// 해당 Resource을 다운 받기 위해 필요한 사이즈를 리턴합니다.
        /// </summary>
        /// <param name="item">Resource 항목</param>
        /// <returns>다운받는데 필요한 바이트 용량</returns>
        static int GetResourceSizeToDownload(Data.Item item)
        {
            return Internal._caching.IsLatestResourceCached(item) == false ? item.size : 0;
        }

        #region -- Internal --

        internal static class Internal
        {
            public static EvviviaAPI _evviviaAPI = null;
            public static Data.DataManager _dataManager = null;
            public static Downloader _downloader = null;
            public static EvviviaLoadExecutor _loadExecutor = null;
            public static ICachingInternal _caching = null;

            /// <summary>
            /// This is always 0.
            /// </summary>
            public static int CachingVersion { get { return 0; } }

            /// <summary>
            /// Ready only after Setup has run and the caching reports ready.
            /// </summary>
            public static bool IsReady { get { return _isSetup && Caching.IsReady; } }

            public static GameObject EvviviaGameObject
            {
                get
                {
                    // The object is created lazily and marked DontDestroyOnLoad, so the components
                    // added in Setup survive scene changes.
                    if (_evviviaGameObject == null)
                    {
                        _evviviaGameObject = new GameObject(GameObjectName);
                        UnityEngine.Object.DontDestroyOnLoad(_evviviaGameObject);
                    }

                    return _evviviaGameObject;
                }
            }
        }
        /// <summary>
        /// Shared by the single-tag overloads.
        /// </summary>
        static string[] _sharedSingleString = new string[1];

        #endregion
    }
}
