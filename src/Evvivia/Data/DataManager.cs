/*
 * Keeps the catalogue of asset bundles and resources in two forms: the protobuf Proto.Database
 * held by an AES-backed file, and Item lookup tables built from it. The constructor loads the file
 * from persistentDataPath/evvivia/appId/database_version. Update merges server revisions into a
 * new database, rebuilds the tables and then saves. Every query reads only the tables, so Build
 * must run whenever _file.Data is replaced.
 */
using System.Collections.Generic;
using Evvivia.Util;
using UnityEngine;

namespace Evvivia.Data
{
    /// <summary>
    /// The local database of asset bundles and resources: the catalogue kept in a local file per
    /// appId and version, updated by the revisions the server sends.
    /// </summary>
    internal sealed class DataManager : IDatabase
    {
        static readonly string Tag = "Evvivia/Data/DataManager";

        readonly SecureProtoBufDatabase<Proto.Database> _file;
        /// <summary>
        /// These three tables are filled only by Build; when names or ids repeat, the later record
        /// is the one kept.
        /// </summary>
        Dictionary<string, Item> _assetBundles;
        Dictionary<int, Item> _assetBundlesById;
        Dictionary<string, Item> _resources;

        public DataManager(string appId, int version, AESCrypt aes)
        {
            var path = FileUtil.UnsafePathCombine(Application.persistentDataPath, "evvivia", appId, "database_" + version);
            _file = new SecureProtoBufDatabase<Proto.Database>(path, aes);
            _file.Deserialize();
            // When the file gives no data, an empty database is built instead, so Revision starts
            // at 0 and every lookup returns null.
            Build(_file.Data ?? new Proto.Database());
        }

        /// <summary>
        /// Revision of the local database; 0 when it holds nothing yet.
        /// </summary>
        public int Revision
        {
            get { return _file.Data.revision; }
        }

        /// <summary>
        /// Applies the revisions in order on top of the local database (on an empty one when
        /// reset) and saves it. A record replaces the one of the same name; a tag list replaces
        /// the tag list.
        /// </summary>
        public Error Update(IList<Proto.Database> revisions, bool reset)
        {
            // On reset the stored data is ignored, so only the given revisions end up in the
            // result.
            var current = reset ? new Proto.Database() : _file.Data;
            // Starts from the current revision, so an empty revision list keeps the revision
            // number unchanged.
            var merged = new Proto.Database { revision = current.revision };
            merged.tagname.AddRange(current.tagname);
            // Passing null makes Merge create a new dictionary, so the current records are copied
            // by name and the stored lists are left as they were.
            var assetBundles = Merge(current.assetBundleList, null);
            var resources = Merge(current.resourceList, null);
            foreach (var revision in revisions)
            {
                // Each revision overwrites the number, so the last one in the list decides the
                // result whatever its value.
                merged.revision = revision.revision;
                // An empty tag list means no change, so a revision cannot clear the tags.
                if (revision.tagname.Count > 0)
                {
                    merged.tagname.Clear();
                    merged.tagname.AddRange(revision.tagname);
                }
                // Later revisions override earlier ones: if revisions 5 and 6 both carry "a", the
                // record from 6 is kept. A revision only adds or replaces records and never
                // removes one.
                Merge(revision.assetBundleList, assetBundles);
                Merge(revision.resourceList, resources);
            }
            // The order of the saved lists follows the dictionaries' enumeration, not the order
            // the server sent.
            merged.assetBundleList.AddRange(assetBundles.Values);
            merged.resourceList.AddRange(resources.Values);
            // Build runs before Serialize, so the in-memory tables already hold the new data even
            // if saving then returns an error.
            Build(merged);
            EvviviaManager.Logger.LogFormat(Tag, "Database updated: revision={0}, assetBundles={1}, resources={2}", merged.revision, merged.assetBundleList.Count, merged.resourceList.Count);
            return _file.Serialize();
        }

        static Dictionary<string, Proto.Data> Merge(List<Proto.Data> records, Dictionary<string, Proto.Data> into)
        {
            into = into ?? new Dictionary<string, Proto.Data>();
            foreach (var record in records)
                into[record.name] = record;
            return into;
        }

        void Build(Proto.Database database)
        {
            _file.Data = database;
            _assetBundles = new Dictionary<string, Item>(database.assetBundleList.Count);
            _assetBundlesById = new Dictionary<int, Item>(database.assetBundleList.Count);
            _resources = new Dictionary<string, Item>(database.resourceList.Count);
            foreach (var record in database.assetBundleList)
            {
                var item = new Item(record, this);
                _assetBundles[item.name] = item;
                // Keyed by item.id: two bundles with the same id leave only the later one findable
                // by id.
                _assetBundlesById[item.id] = item;
            }
            foreach (var record in database.resourceList)
            {
                var item = new Item(record, this);
                _resources[item.name] = item;
            }
        }

        internal Item GetAssetBundleItemById(int id)
        {
            Item item;
            return _assetBundlesById.TryGetValue(id, out item) ? item : null;
        }

        /// <summary>
        /// The item of that name, or null. A deleted item is given only when allowDeleted or
        /// EvviviaManager.AllowDeleted is set.
        /// </summary>
        public Item GetAssetBundleItemByName(string name, bool allowDeleted = false)
        {
            return Find(_assetBundles, name, allowDeleted);
        }

        public Item GetResourceItemByName(string name, bool allowDeleted = false)
        {
            return Find(_resources, name, allowDeleted);
        }

        static Item Find(Dictionary<string, Item> items, string name, bool allowDeleted)
        {
            Item item;
            // A null name returns null before TryGetValue is reached, since TryGetValue throws on
            // a null key.
            if (name == null || !items.TryGetValue(name, out item))
                return null;
            if (!item.IsValid && !allowDeleted && !EvviviaManager.AllowDeleted)
                return null;
            return item;
        }

        public List<Item> GetDeletedAssetBundleItems()
        {
            // valid false with no tags gives every invalid item, ignoring tags.
            return Select(_assetBundles, false, null);
        }

        public List<Item> GetDeletedResourceItems()
        {
            return Select(_resources, false, null);
        }

        /// <summary>
        /// Valid items that carry any of the tags.
        /// </summary>
        public List<Item> GetAssetBundleItemsByTag(string[] tags)
        {
            return Select(_assetBundles, true, tags);
        }

        public List<Item> GetResourceItemsByTag(string[] tags)
        {
            return Select(_resources, true, tags);
        }

        List<Item> Select(Dictionary<string, Item> items, bool valid, string[] tags)
        {
            // An item's tag ids index into this list of tag names stored in the database.
            var tagNames = _file.Data.tagname;
            var result = new List<Item>();
            foreach (var item in items.Values)
            {
                if (item.IsValid != valid)
                    continue;
                if (tags != null && !HasTag(item, tags, tagNames))
                    continue;
                result.Add(item);
            }
            return result;
        }

        static bool HasTag(Item item, string[] tags, List<string> tagNames)
        {
            foreach (var tagId in item.tagid)
            {
                // Out-of-range ids are skipped: with tag names ["a","b"], id 2 matches nothing and
                // id 1 matches a request for "b".
                if (tagId >= 0 && tagId < tagNames.Count && System.Array.IndexOf(tags, tagNames[tagId]) >= 0)
                    return true;
            }
            return false;
        }

        public string[] GetAllAssetBundleNames()
        {
            return Names(_assetBundles);
        }

        public string[] GetAllResourceNames()
        {
            return Names(_resources);
        }

        static string[] Names(Dictionary<string, Item> items)
        {
            var names = new List<string>(items.Count);
            foreach (var item in items.Values)
            {
                // Invalid items are left out even though they are still kept in the table.
                if (item.IsValid)
                    names.Add(item.name);
            }
            return names.ToArray();
        }

        public long GetTotalAssetBundlesSize(params string[] names)
        {
            return TotalSize(_assetBundles, names);
        }

        public long GetTotalAssetBundlesSize(IList<string> names)
        {
            return TotalSize(_assetBundles, names);
        }

        public long GetTotalResourcesSize(params string[] names)
        {
            return TotalSize(_resources, names);
        }

        public long GetTotalResourcesSize(IList<string> names)
        {
            return TotalSize(_resources, names);
        }

        static long TotalSize(Dictionary<string, Item> items, IList<string> names)
        {
            long total = 0;
            foreach (var name in names)
            {
                // Unknown names, and deleted ones unless EvviviaManager.AllowDeleted is set, add
                // nothing, so the total can be less than what was asked for; an empty list gives
                // 0.
                var item = Find(items, name, false);
                if (item != null)
                    total += item.size;
            }
            return total;
        }
    }
}
