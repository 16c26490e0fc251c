using UnityEngine;

namespace Evvivia
{
    /// <summary>
    /// An asset being loaded from a bundle; yield it to wait until asset is set.
    /// </summary>
    /// <typeparam name="T">Asset型</typeparam>
    public sealed class LoadRequest<T> : CustomYieldInstruction where T : Object
    {
        readonly AssetBundleRequest _request;

        internal LoadRequest(AssetBundleRequest request)
        {
            _request = request;
        }

        public override bool keepWaiting
        {
            get { return !_request.isDone; }
        }

        public bool isDone
        {
            get { return _request.isDone; }
        }

        /// <summary>
        /// The loaded asset, or null when the bundle has none of that name and type.
        /// </summary>
        public T asset
        {
            get { return _request.asset as T; }
        }
    }
}
