/*
 * Implements the caching interfaces by forwarding to Unity's built-in UnityEngine.Caching,
 * identifying each asset bundle by a URL built from its item's object name together with the
 * shared CachingVersion. The resource members, DeleteAllUnused and UnlockAssetBundle do no work
 * and return false, or an empty string for the storage path.
 */
using UnityEngine;

namespace Evvivia.Caching
{
	sealed class UnityCaching : ICaching, ICachingInternal
	{
		public bool IsReady { get { return UnityEngine.Caching.ready; } }
		public int ExpirationDelay { get { return UnityEngine.Caching.expirationDelay; } set { UnityEngine.Caching.expirationDelay = value; } }
		public long MaximumAvailableDiskSpace { get { return UnityEngine.Caching.maximumAvailableDiskSpace; } set { UnityEngine.Caching.maximumAvailableDiskSpace = value; } }
		public long SpaceFree { get { return UnityEngine.Caching.spaceFree; } }
		public long SpaceOccupied { get { return UnityEngine.Caching.spaceOccupied; } }
		/// <summary>
		/// An unknown name gives an empty URL, which is passed on to Unity as is.
		/// </summary>
		public bool IsLatestAssetBundleCached(string name) {
			string url = GetUrl(name);
			return _IsLatestAssetBundleCached(url);
		}

		public bool IsLatestAssetBundleCached(Evvivia.Data.Item data) {
			string url = GetUrl(data);
			return _IsLatestAssetBundleCached(url);
		}

		static bool _IsLatestAssetBundleCached(string url) {
			return UnityEngine.Caching.IsVersionCached(url, EvviviaManager.Internal.CachingVersion); //assetbundle is using version flag var.
		}
		public bool IsLatestResourceCached(string name) {
			return false;
		}
		public bool IsLatestResourceCached(Evvivia.Data.Item data) {
			return false;
		}
		public bool MarkAssetBundleAsUsed(string name) {
			string url = GetUrl(name);
			return UnityEngine.Caching.MarkAsUsed(url, EvviviaManager.Internal.CachingVersion);
		}
		public bool MarkResourceAsUsed(string name) {
			return false;
		}

		/// <summary>
		/// Looks up the item even if it is marked deleted, requests its URL at version 1 instead of
		/// CachingVersion, and returns true only if the bundle is then no longer cached at
		/// CachingVersion.
		/// </summary>
		public bool DeleteAssetBundleCached(string name) {
			string url = GetUrl(name, true);
			UnityEngine.WWW.LoadFromCacheOrDownload(url, EvviviaManager.Internal.CachingVersion, 1);
			bool ret = true;
			if(_IsLatestAssetBundleCached(url))
				ret = false;
			return ret;
		}

		public bool DeleteResourceCached(string name) {
			return false;
		}

		public bool DeleteAllUnused() {
			return false;
		}

		public bool CleanCache() {
			return UnityEngine.Caching.CleanCache();
		}

		public string GetResourceStoragePath(string name) {
			return string.Empty;
		}

		//Nothing to work
		public bool UnlockAssetBundle(Evvivia.Data.Item name) {
			return false;
		}

		#region URL

		/// <summary>
		/// allowDeleted is passed through to the item lookup. A missing item, or one whose
		/// objectName is empty, gives an empty string.
		/// </summary>
		private static string GetUrl(string name, bool allowDeleted = false) {
			var item = EvviviaManager.Internal._dataManager.GetAssetBundleItemByName(name, allowDeleted);
			if(item == null || string.IsNullOrEmpty(item.objectName)) return string.Empty;
			return GetUrl(item);
		}


		private static string GetUrl(Evvivia.Data.Item data) {
			return EvviviaManager.Internal._evviviaAPI.GetAssetBundleUrl(data.objectName, true); //Only path
		}
		#endregion
	}
}
