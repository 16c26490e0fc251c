using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evvivia.Loader;

namespace Evvivia.Asset
{
    /// <summary>
    /// Keeps the asset bundles in memory with a reference count each. A load holds its bundle and
    /// every bundle it depends on, and completes once all of them are loaded; each successful load
    /// is given back by UnloadAssetBundle, and a bundle nobody holds is unloaded. A failed or
    /// cancelled load gives its holds back itself.
    /// </summary>
    internal sealed class AssetBundleManager : MonoBehaviour
    {
        sealed class Ticket
        {
            public int id;
            public AssetBundleData data;
            public AssetBundleData[] dependencies;
            public Action<IAssetOperator, LoadError> onComplete;
        }

        readonly Dictionary<string, AssetBundleData> _bundles = new Dictionary<string, AssetBundleData>();
        readonly Dictionary<int, Ticket> _tickets = new Dictionary<int, Ticket>();
        int _lastId;

        /// <summary>
        /// Whether unloading a bundle also destroys the objects loaded from it.
        /// </summary>
        public bool DefaultUnloadAll { get; set; }

        public int LoadAssetBundle(Data.Item item, Action<IAssetOperator, LoadError> onComplete, OnDownloadProgress onProgress)
        {
            var ticket = new Ticket { id = ++_lastId, onComplete = onComplete };
            ticket.data = Hold(item, onProgress);
            var dependencies = item.FlatDependencies;
            ticket.dependencies = new AssetBundleData[dependencies.Length];
            for (int i = 0; i < dependencies.Length; i++)
            {
                ticket.dependencies[i] = Hold(dependencies[i], onProgress);
            }
            _tickets.Add(ticket.id, ticket);
            StartCoroutine(WaitForLoad(ticket));
            return ticket.id;
        }

        AssetBundleData Hold(Data.Item item, OnDownloadProgress onProgress)
        {
            AssetBundleData data;
            if (!_bundles.TryGetValue(item.name, out data))
            {
                data = new AssetBundleData(item);
                _bundles.Add(item.name, data);
            }
            data.AddReference();
            if (data.request == null)
            {
                data.request = new AssetBundleLoadRequest(data, onProgress);
                EvviviaManager.Internal._loadExecutor.Request(data.request);
            }
            return data;
        }

        IEnumerator WaitForLoad(Ticket ticket)
        {
            while (_tickets.ContainsKey(ticket.id) && !IsCompleted(ticket))
            {
                yield return null;
            }
            // A cancelled ticket has already given its holds back and reports nothing.
            if (!_tickets.Remove(ticket.id))
            {
                yield break;
            }
            var error = ticket.data.request.errorInfo;
            for (int i = 0; error == null && i < ticket.dependencies.Length; i++)
            {
                error = ticket.dependencies[i].request.errorInfo;
            }
            if (error != null)
            {
                Release(ticket.data, ticket.dependencies);
                ticket.onComplete(null, error);
                yield break;
            }
            ticket.onComplete(new AssetOperator(this, ticket.data), null);
        }

        static bool IsCompleted(Ticket ticket)
        {
            if (!ticket.data.IsRequestCompleted)
                return false;
            foreach (var dependency in ticket.dependencies)
            {
                if (!dependency.IsRequestCompleted)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gives back the holds of a load still under way; false when it is not (any more).
        /// </summary>
        public bool CancelLoadingAssetBundle(int loadRequestID)
        {
            Ticket ticket;
            if (!_tickets.TryGetValue(loadRequestID, out ticket))
                return false;
            _tickets.Remove(loadRequestID);
            Release(ticket.data, ticket.dependencies);
            return true;
        }

        public bool SetRequestTopPriority(int loadRequestID)
        {
            Ticket ticket;
            if (!_tickets.TryGetValue(loadRequestID, out ticket))
                return false;
            return EvviviaManager.Internal._loadExecutor.SetTopPriority(ticket.data.request);
        }

        /// <summary>
        /// Gives back one load of the bundle (and of its dependencies); true when the bundle
        /// itself was unloaded from memory by it.
        /// </summary>
        public bool UnloadAssetBundle(string name)
        {
            AssetBundleData data;
            if (!_bundles.TryGetValue(name, out data))
                return false;
            var dependencies = new List<AssetBundleData>();
            foreach (var item in data.RawData.FlatDependencies)
            {
                AssetBundleData dependency;
                if (_bundles.TryGetValue(item.name, out dependency))
                    dependencies.Add(dependency);
            }
            var loaded = data.AssetBundle != null;
            return Release(data, dependencies.ToArray()) && loaded;
        }

        public bool IsLoaded(string name)
        {
            AssetBundleData data;
            return _bundles.TryGetValue(name, out data) && data.AssetBundle != null;
        }

        bool Release(AssetBundleData data, AssetBundleData[] dependencies)
        {
            foreach (var dependency in dependencies)
            {
                Release(dependency);
            }
            return Release(data);
        }

        /// <summary>
        /// True when this was the last hold, so the bundle is unloaded and forgotten.
        /// </summary>
        bool Release(AssetBundleData data)
        {
            if (data.RemoveReference() > 0)
                return false;
            data.UnloadAssetBundle(DefaultUnloadAll);
            AssetBundleData known;
            if (_bundles.TryGetValue(data.AssetBundleName, out known) && known == data)
                _bundles.Remove(data.AssetBundleName);
            return true;
        }
    }
}
