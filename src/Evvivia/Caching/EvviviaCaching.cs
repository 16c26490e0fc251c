/*
 * Maps catalogue items to cache locations and forwards them to the storage methods of
 * EvviviaBaseCaching. The bucket comes from the item's kind and name, the file name from its MD5,
 * and IsCached is also given the recorded size. Methods that take a name first look the item up in
 * the DataManager held by EvviviaManager.Internal. They return false, or an empty path, when the
 * name is unknown or when the item is deleted and deletions are not allowed.
 */
using Evvivia.Data;

namespace Evvivia.Caching
{
	/// <summary>
	/// The framework's own cache of asset bundles and resources: each item is kept in the bucket
	/// of its kind and name, in a file named by its MD5, so a new version replaces the old one.
	/// </summary>
	sealed class EvviviaCaching : EvviviaBaseCaching, ICaching, ICachingInternal
	{
		const string AssetBundleBucketPrefix = "assetbundle/";
		const string ResourceBucketPrefix = "resource/";

		public EvviviaCaching(EvviviaSettings settings, bool isAutoDelete) : base(settings, isAutoDelete) {
		}

		internal string GetAssetBundleBucket(Item data) {
			return AssetBundleBucketPrefix + data.name;
		}

		internal string GetAssetBundleFileName(Item data) {
			return data.md5;
		}

		internal string GetResourceBucket(Item data) {
			return ResourceBucketPrefix + data.name;
		}

		internal string GetResourceFileName(Item data) {
			return data.md5;
		}

		static Item GetAssetBundleItem(string name, bool allowDeleted = false) {
			return EvviviaManager.Internal._dataManager.GetAssetBundleItemByName(name, allowDeleted);
		}

		static Item GetResourceItem(string name, bool allowDeleted = false) {
			return EvviviaManager.Internal._dataManager.GetResourceItemByName(name, allowDeleted);
		}

		public bool IsLatestAssetBundleCached(string name) {
			var item = GetAssetBundleItem(name);
			// Short-circuits, so an unknown name returns false without reaching the Item overload.
			return item != null && IsLatestAssetBundleCached(item);
		}

		public bool IsLatestAssetBundleCached(Item data) {
			// Any state other than CacheState.Latest gives false.
			return IsCached(GetAssetBundleBucket(data), GetAssetBundleFileName(data), data.size) == CacheState.Latest;
		}

		public bool IsLatestResourceCached(string name) {
			var item = GetResourceItem(name);
			return item != null && IsLatestResourceCached(item);
		}

		public bool IsLatestResourceCached(Item data) {
			return IsCached(GetResourceBucket(data), GetResourceFileName(data), data.size) == CacheState.Latest;
		}

		public bool MarkAssetBundleAsUsed(string name) {
			var item = GetAssetBundleItem(name);
			// The reference date is updated for the whole bucket, not for one file in it.
			return item != null && UpdateReferenceDate(GetAssetBundleBucket(item));
		}

		public bool MarkResourceAsUsed(string name) {
			var item = GetResourceItem(name);
			return item != null && UpdateReferenceDate(GetResourceBucket(item));
		}

		/// <summary>
		/// Deleted items still resolve, so their cache can be cleaned up.
		/// </summary>
		public bool DeleteAssetBundleCached(string name) {
			var item = GetAssetBundleItem(name, true);
			return item != null && DeleteCache(GetAssetBundleBucket(item));
		}

		public bool DeleteResourceCached(string name) {
			var item = GetResourceItem(name, true);
			return item != null && DeleteCache(GetResourceBucket(item));
		}

		public bool UnlockAssetBundle(Item data) {
			// Takes the Item directly, so no lookup is done and deleted items are accepted too.
			return UnlockStorage(GetAssetBundleBucket(data));
		}

		public string GetResourceStoragePath(string name) {
			var item = GetResourceItem(name);
			// An unknown name gives an empty string, not null, so callers must test for empty.
			if(item == null) return string.Empty;
			return GetStorageFilePath(GetResourceBucket(item), GetResourceFileName(item));
		}
	}
}
