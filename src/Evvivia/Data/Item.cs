using System.Collections.Generic;

namespace Evvivia.Data
{
    /// <summary>
    /// One asset bundle or resource of the local database, over its catalogue record. An item
    /// whose record is marked DELETE stays known (for cache clean-up) but is not valid.
    /// </summary>
    internal sealed class Item
    {
        readonly Proto.Data _data;
        readonly DataManager _owner;
        Item[] _flatDependencies;

        public Item(Proto.Data data, DataManager owner)
        {
            _data = data;
            _owner = owner;
        }

        public int id { get { return _data.id; } }
        public string name { get { return _data.name; } }
        public string objectName { get { return _data.objectName; } }
        public string md5 { get { return _data.md5; } }
        public uint crc { get { return _data.crc; } }
        public int size { get { return _data.size; } }
        public IList<int> tagid { get { return _data.tagid; } }

        public bool IsValid
        {
            get { return _data.state != Proto.Data.State.DELETE; }
        }

        /// <summary>
        /// Every asset bundle this one needs, directly or through others, each once and without
        /// itself. Ids the database does not know are skipped.
        /// </summary>
        public Item[] FlatDependencies
        {
            get
            {
                if (_flatDependencies == null)
                {
                    var found = new List<Item>();
                    var seen = new HashSet<int> { id };
                    var pending = new Queue<int>(_data.dependencie);
                    while (pending.Count > 0)
                    {
                        var dependencyId = pending.Dequeue();
                        if (!seen.Add(dependencyId))
                            continue;
                        var dependency = _owner.GetAssetBundleItemById(dependencyId);
                        if (dependency == null)
                            continue;
                        found.Add(dependency);
                        foreach (var next in dependency._data.dependencie)
                            pending.Enqueue(next);
                    }
                    _flatDependencies = found.ToArray();
                }
                return _flatDependencies;
            }
        }

        public string[] AllDependentNames
        {
            get
            {
                var dependencies = FlatDependencies;
                var names = new string[dependencies.Length];
                for (int i = 0; i < dependencies.Length; i++)
                    names[i] = dependencies[i].name;
                return names;
            }
        }
    }
}
