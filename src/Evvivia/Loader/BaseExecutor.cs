/*
 * Runs requests as Unity coroutines with at most MaxParallel in flight. Request and
 * RequestTopPriority either start a request at once or queue it in _waitingTasks and count it in
 * QueuedCount. LateUpdate then drains the queue each frame in list order, as slots free up and
 * requests report CanExecute. A finished request that asks to retry goes back to the front, while
 * one that ends with a PanicError aborts or panics every running and waiting request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvivia;

namespace Evvivia.Loader
{
    internal abstract class BaseExecutor : UnityEngine.MonoBehaviour, IExecutor
    {
        protected List<IRequest> _executingTasks = new List<IRequest>(8);
        /// <summary>
        /// The list keeps queued requests in priority order, but a slot may hold null after its
        /// request is moved or started, so QueuedCount, not Count, gives the number of real
        /// entries.
        /// </summary>
        protected List<IRequest> _waitingTasks = new List<IRequest>(DefaultListCapacity);

        private const int DefaultListCapacity = 200;
        int _maxParallel = 0;
        protected abstract string Tag { get; }
        protected abstract int DefaultParallel { get; }

        public virtual int MaxParallel
        {
            get { return _maxParallel; }
            // Zero or a negative value falls back to DefaultParallel. Until this setter runs, the
            // field is 0, so CanExecute is false and _Request starts nothing.
            set
            {
                if (0 < value)
                    _maxParallel = value;
                else
                    _maxParallel = DefaultParallel;
            }
        }

        public int ExecutingCount { get { return _executingTasks.Count; } }
        public int QueuedCount { get; private set; }

        private bool CanExecute
        {
            get { return (0 < QueuedCount) && (ExecutingCount < MaxParallel); }
        }

        public void Request(IRequest request)
        {
            if(!_Request(request))
            {
                _waitingTasks.Add(request);
            }
        }

        public void RequestTopPriority(IRequest request)
        {
            if(!_Request(request))
            {
                _waitingTasks.Insert(0, request);
            }
        }

        /// <summary>
        /// Starts the request now if a slot is free and the request is ready. Otherwise it starts
        /// the request's Prepare coroutine when the request is not ready, counts it as queued and
        /// returns false, so the caller adds it to the list.
        /// </summary>
        bool _Request(IRequest request)
        {
            if(MaxParallel > ExecutingCount && request.CanExecute)
            {
                Execute(request);
                return true;
            }

            if(!request.CanExecute)
            {
                StartCoroutine(request.Prepare());
            }

            ++QueuedCount;
            return false;
        }

        public bool SetTopPriority(IRequest request)
        {
            var index = _waitingTasks.IndexOf(request);
            return _SetTopPriority(index);
        }

        public bool SetTopPriority(string name)
        {
            var index = _waitingTasks.FindIndex(t => t != null && t.Name == name);
            return _SetTopPriority(index);
        }

        /// <summary>
        /// Index 0 is already first and -1 means not found, so both return false. The last entry is
        /// removed outright, while any other is set to null in place so later indices stay stable.
        /// For example, in [A,B,C], moving B gives [B,A,null,C], while moving C gives [C,A,B].
        /// </summary>
        private bool _SetTopPriority(int index)
        {
            if (index <= 0)
                return false;

            var curRequest = _waitingTasks[index];
            if (index == _waitingTasks.Count - 1)
                _waitingTasks.RemoveAt(index);
            else
                _waitingTasks[index] = null;

            _waitingTasks.Insert(0, curRequest);

            return true;
        }

        public void Execute(IRequest request)
        {
            StartCoroutine(ExecuteQueue(request));
        }

        IEnumerator ExecuteQueue(IRequest request)
        {
            // StartCoroutine runs this synchronously up to the first yield, so the request already
            // counts as executing when Execute returns, which LateUpdate's CanExecute recheck
            // depends on.
            _executingTasks.Add(request);

            yield return RequestWithTimeout(request);

            _executingTasks.Remove(request);

            if (!request.ShouldRetry)
            {
                var err = request.PanicError;

                if(err != null)
                {
                    PandemicPanic(err);
                }
            }
        }

        protected void PandemicPanic(Error err)
        {
            EvviviaManager.Logger.LogWarningFormat(Tag, "Pandemic panic for error={0}", err);

            {
                var count = _executingTasks.Count;

                for (var i = 0; i < count; i++)
                {
                    var request = _executingTasks[i];
                    request.Abort(err);
                }

                _executingTasks.Clear();
            }

            {
                var count = _waitingTasks.Count;

                for (var i = 0; i < count; i++)
                {
                    var request = _waitingTasks[i];
                    if (request == null) continue;
                    request.Panic(err);
                }

                _waitingTasks.Clear();
            }

            this.QueuedCount = 0;
        }

        IEnumerator RequestWithTimeout(IRequest request)
        {
            var reqcoro = StartCoroutine(request.Execute());
            var timeoutcoro = StartCoroutine(request.TimeoutWatcher());

            yield return reqcoro;

            if (timeoutcoro != null)
            {
                this.StopCoroutine(timeoutcoro);
            }

            var finishcoro = StartCoroutine(request.Finish());
            if (finishcoro != null)
                yield return finishcoro;

            if (request.ShouldRetry)
            {
                // The request is appended and then moved by _SetTopPriority, which removes the
                // last slot and inserts it at 0, so a retry goes ahead of everything already
                // waiting.
                _waitingTasks.Add(request);
                _SetTopPriority(_waitingTasks.Count - 1);
                ++QueuedCount;
            }
        }

        void LateUpdate()
        {
            if (!CanExecute)
                return;

            {
                var count = _waitingTasks.Count;;
                for (var i = 0; i < count; ++i)
                {
                    var task = _waitingTasks[i];
                    if (task == null) continue;

                    if (task.CanExecute)
                    {
                        // When this is the only counted queued request, clearing the list also
                        // drops the accumulated null slots. Otherwise the slot is set to null so
                        // the loop's indices stay valid.
                        if (QueuedCount == 1)
                        {
                            _waitingTasks.Clear();
                        }
                        else
                        {
                            _waitingTasks[i] = null;
                        }
                        --QueuedCount;
                        Execute(task);
                        if (!CanExecute)
                            break;
                    }
                }
            }
        }

        public abstract void AbortAll();
    }
}
