/*
 * Keeps a registry of asset-bundle resources and downloaded temporary files, and loads or
 * downloads each one on demand. Register and RegisterTemporary return the existing entry for a
 * known key, so repeated calls share one record. Load and DownloadToTemporaryCache start
 * coroutines that skip work already done. GetAsset reads from a loaded bundle, and it logs an
 * error and returns null when the id is unknown or not loaded. Loaders are AssetLoader components
 * on an "Assets" child object created in Awake, and OnClear destroys them and deletes the
 * downloaded files.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

namespace ScriptEngine.Story {
	// リソース管理.
	public class ResourceManager : AbstractManager<StoryEngine> {
		// 管理しているリソースの情報.
		protected List<ResourceFile> resourceList = new List<ResourceFile>();
		public List<ResourceFile> ResourceList { get { return resourceList; } }
		// 管理している一時ファイルの情報.
		protected List<TemporaryFile> temporaryList = new List<TemporaryFile>();
		public List<TemporaryFile> TemporaryList { get { return temporaryList; } }

		// リソースを登録する.
		public ResourceFile Register(string id, string assetBundleName = null, bool downloadOnly = false)
		{
			// Looks up by id only. For an id that is already registered, this call's bundle name
			// and download flag are ignored: Register("bg01") followed by Register("bg01",
			// "common") still returns bundle "bg01".
			var resource = ResourceList.Find(x => x.Id == id);
			if (resource == null) {
				// With no bundle name given, the id itself is used as the bundle name.
				resource = new ResourceFile(id, assetBundleName ?? id, downloadOnly);
				ResourceList.Add(resource);
			}
			return resource;
		}

		// テンポラリファイルを登録する.
		public TemporaryFile RegisterTemporary(string fileURL, string fileName)
		{
			// Keyed by file name, not URL, so registering a second URL under the same name returns
			// the first entry with its first URL.
			var temporary = TemporaryList.Find(x => x.FileName == fileName);
			if (temporary == null) {
				temporary = new TemporaryFile(fileURL, fileName);
				TemporaryList.Add(temporary);
			}
			return temporary;
		}

		// ロードを開始する.
		public YieldInstruction Load(ResourceFile file) {
			return StartCoroutine(LoadAsync(file));
		}

		// 非同期ロード.
		IEnumerator LoadAsync(ResourceFile file) {
			// Download-only entries never get a loader here and their IsLoaded stays false, so
			// GetAsset on them logs the not-loaded error.
			if (file.DownloadOnly || file.IsLoaded)
				yield break;

			// AssetLoaderを設定する
			if (file.Loader == null)
				file.Loader = container.AddComponent<AssetLoader>();

			// The load callback's result sets IsLoaded, so a failed load leaves it false and a
			// later Load call tries again.
			file.Loader.Load(file.AssetBundleName, (bool value) => {
				file.IsLoaded = value;
			});
			// Completion is detected by polling the loader's IsLoading, not by waiting for the
			// callback.
			yield return new WaitWhile(() => { return file.Loader.IsLoading; });
		}

		// アセットを取得する.
		public T GetAsset<T>(string id) where T : UnityEngine.Object
		{
			var resource = ResourceList.Find(x => x.Id == id);
			if (resource == null) {
				Debug.LogErrorFormat("Resource file '{0}' is not registered", id);
				return default(T);
			}
			if (!resource.IsLoaded) {
				Debug.LogErrorFormat("AssetBundle name '{0}' is not loaded", resource.AssetBundleName);
				return default(T);
			}

			// The asset is looked up inside the bundle by the resource id.
			return resource.Loader.LoadFromAssetBundle<T>(resource.Id);
		}

		public YieldInstruction DownloadToTemporaryCache(TemporaryFile file) {
			return StartCoroutine(DownloadToTemporaryCacheAsync(file));
		}

		// 一時ファイルを作成する.
		IEnumerator DownloadToTemporaryCacheAsync(TemporaryFile file) {
			// IsDownloaded is only set after a download without error, so a failed download is
			// tried again on the next call.
			if (file.IsDownloaded)
				yield break;

			// Removes any leftover file at the target path before fetching. After a failed
			// download, no file remains there.
			FileUtil.FileDelete(file.FilePath);
			var connection = new FileDownloadConnection(file.FileURL);
			connection.Connect(MonoBehaviourSingleton<NetworkManager>.Instance);
			yield return new WaitWhile(() => { return connection.isConnecting; });

			if (connection.error != null)
				yield break;

			file.IsDownloaded = true;
			FileUtil.WriteBytes(file.FilePath, connection.data);
		}

		// 初期化.
		protected override void Awake()
		{
			// Assetコンテナを作る.
			container = new GameObject("Assets");
			// The container is made a child of this manager, so the loaders live under it in the
			// hierarchy.
			container.transform.SetParent(transform);
		}

		// クリア.
		protected override void OnClear()
		{
			// リソースを解放する.
			ResourceList.ForEach(file => {
				if (file.Loader != null) {
					Destroy(file.Loader);
					file.Loader = null;
				}
			});
			// Emptying the list means a later Register builds a fresh entry with no loader.
			ResourceList.Clear();

			// 一時ファイルを削除する.
			TemporaryList.ForEach(file => {
				// Only files marked as downloaded are deleted.
				if (file.IsDownloaded)
					FileUtil.FileDelete(file.FilePath);
			});
			TemporaryList.Clear();
		}

		// 管理しているリソースファイルのコンテナ.
		protected GameObject container;
	}

	// リソース情報.
	public class ResourceFile {
		// コンストラクタ.
		public ResourceFile(string id, string assetBundleName, bool downloadOnly)
		{
			Id = id;
			AssetBundleName = assetBundleName;
			DownloadOnly = downloadOnly;
			IsLoaded = false;
		}
		// ID.
		public string Id { get; private set; }
		// AssetBundle名.
		public string AssetBundleName { get; private set; }
		// ダウンロードのみ.
		public bool DownloadOnly { get; private set; }
		// ロード完了したか.
	 	public bool IsLoaded { get; set; }
		// ローダー
		public AssetLoader Loader { get; set; }
	}

	// テンポラリファイル情報.
	public class TemporaryFile {
		// コンストラクタ.
		public TemporaryFile(string fileURL, string fileName)
		{
			FileURL = fileURL;
			FileName = fileName;
			// The file is stored in the cache directory, as "<cache path>/<fileName>".
			FilePath = string.Format("{0}/{1}", FileUtil.GetCachePath(), fileName);
			IsDownloaded = false;
		}
		// URL.
		public string FileURL { get; private set; }
		// ファイル名.
		public string FileName { get; private set; }
		// 保存先のファイルパス.
		public string FilePath { get; private set; }
		// ダウンロードしたか.
		public bool IsDownloaded { get; set; }
	}
}
