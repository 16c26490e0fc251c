namespace Evvivia.Loader
{
    /// <summary>
    /// Runs the load requests (asset bundles and resources from the cache) and the framework's
    /// coroutines.
    /// </summary>
    internal sealed class EvviviaLoadExecutor : BaseExecutor
    {
        static readonly string LocalTag = "Evvivia/LoadExecutor";

        /// <summary>
        /// Used whenever MaxParallel is assigned zero or less.
        /// </summary>
        static readonly int LocalDefaultParallel = 4;

        protected override string Tag { get { return LocalTag; } }

        protected override int DefaultParallel { get { return LocalDefaultParallel; } }

        public override void AbortAll()
        {
            PandemicPanic(new Error(LoadErrorCode.LoadCancel, "Load was cancelled with AbortAll"));
        }
    }
}
