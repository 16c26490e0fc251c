using System.Collections;

namespace Evvivia.Loader
{
    /// <summary>
    /// Base of the executor's requests: ready at once, nothing to prepare, finish or watch, never
    /// retried. Subclasses name the request and do its work in Execute.
    /// </summary>
    internal abstract class BaseRequest : IRequest
    {
        public abstract string Name { get; }

        public virtual bool CanExecute
        {
            get { return true; }
        }

        public virtual bool ShouldRetry
        {
            get { return false; }
        }

        public virtual Error PanicError
        {
            get { return null; }
        }

        public virtual IEnumerator Prepare()
        {
            yield break;
        }

        public abstract IEnumerator Execute();

        public virtual IEnumerator Finish()
        {
            yield break;
        }

        public virtual IEnumerator TimeoutWatcher()
        {
            yield break;
        }

        public virtual void Abort(Error err)
        {
        }

        public virtual void Panic(Error err)
        {
        }
    }
}
