/*
 * Caches a value made by a factory on the first read of Value. An optional predicate can judge the
 * cached value stale, and the value is then dropped and rebuilt.
 */
using System;

namespace TalsaRa
{
    public class Lazy<T>
    {
        private T _value;
        private Func<T> _createFunc;
        private Func<T, bool> _requestRecreate;
        private bool _isValueCreated;

        public Lazy(Func<T> createFunc) : this(createFunc, null) { }

        public Lazy(Func<T> createFunc, Func<T, bool> isRequestRecreate)
        {
            _createFunc = createFunc;
            _requestRecreate = isRequestRecreate;
        }

        public bool IsValueCreated
        {
            get { return _isValueCreated; }
        }

        public T Value
        {
            get
            {
                // The staleness check runs before creation. A predicate such as v => v == null
                // therefore makes a cleared value be rebuilt on this same read.
                if (_isValueCreated && _requestRecreate != null && _requestRecreate(_value))
                {
                    _isValueCreated = false;
                    _value = default(T);
                }

                // With no factory, never given or cleared by DestroyAll, nothing is created: Value
                // returns default(T) and IsValueCreated stays false.
                if (!_isValueCreated && _createFunc != null)
                {
                    _value = _createFunc();
                    _isValueCreated = true;
                }

                return _value;
            }
        }

        public void DestroyAll()
        {
            _isValueCreated = false;
            _value = default(T);
            _createFunc = null;
            _requestRecreate = null;
        }
    }
}
