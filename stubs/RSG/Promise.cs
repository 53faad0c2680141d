// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): a promise without a value, plus the shared id and unhandled-exception statics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public class Promise : IPromise, IPendingPromise, IPromiseInfo
    {
        private static int _nextId;

        private Exception _rejectionException;
        private List<Action> _resolveHandlers = new List<Action>();
        private List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();

        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        /// <summary>
        /// The library also has a constructor that takes a resolver callback and runs it at once;
        /// this stub has only this empty one.
        /// </summary>
        public Promise()
        {
            CurState = PromiseState.Pending;
            Id = NextId();
        }

        public int Id { get; private set; }

        /// <summary>
        /// The library copies this name onto the promises made by Then, Catch and Finally; here
        /// they start without a name.
        /// </summary>
        public string Name { get; private set; }

        public PromiseState CurState { get; private set; }

        /// <summary>
        /// Always empty: the library lists pending promises only once EnablePromiseTracking is set, which the game
        /// never does.
        /// </summary>
        public static IEnumerable<IPromiseInfo> GetPendingPromises()
        {
            return Enumerable.Empty<IPromiseInfo>();
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises)
        {
            return All((IEnumerable<IPromise>)promises);
        }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var result = new Promise();
            if (list.Count == 0)
            {
                result.Resolve();
                return result;
            }
            var remaining = list.Count;
            foreach (var promise in list)
            {
                promise.Done(
                    () =>
                    {
                        remaining--;
                        if (remaining == 0 && result.CurState == PromiseState.Pending)
                        {
                            result.Resolve();
                        }
                    },
                    ex =>
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            result.Reject(ex);
                        }
                    });
            }
            return result;
        }

        public IPromise WithName(string name)
        {
            Name = name;
            return this;
        }

        public void Resolve()
        {
            Settle(PromiseState.Resolved);
            var handlers = _resolveHandlers;
            ClearHandlers();
            foreach (var handler in handlers)
            {
                handler();
            }
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected);
            _rejectionException = ex;
            var handlers = _rejectHandlers;
            ClearHandlers();
            foreach (var handler in handlers)
            {
                handler(ex);
            }
        }

        public void Done()
        {
            Done(() => { }, ex => PropagateUnhandledException(this, ex));
        }

        public void Done(Action onResolved)
        {
            Done(onResolved, ex => PropagateUnhandledException(this, ex));
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            AddHandlers(
                () => Guard(this, onResolved),
                ex => Guard(this, () => onRejected(ex)));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            AddHandlers(
                result.Resolve,
                ex => RunThenResolve(result, () => onRejected(ex)));
            return result;
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            AddHandlers(() => RunThenResolve(result, onResolved), result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            AddHandlers(() => Chain(result, onResolved), result.Reject);
            return result;
        }

        public IPromise<U> Then<U>(Func<IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            AddHandlers(() => Chain(result, onResolved), result.Reject);
            return result;
        }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => All(chain()));
        }

        internal static int NextId()
        {
            return ++_nextId;
        }

        internal static void PropagateUnhandledException(object sender, Exception ex)
        {
            var handler = UnhandledException;
            if (handler != null)
            {
                handler(sender, new ExceptionEventArgs(ex));
            }
        }

        // Runs a Done callback; anything it throws goes to UnhandledException.
        internal static void Guard(object sender, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                PropagateUnhandledException(sender, ex);
            }
        }

        // Runs a callback, then resolves the result; a throwing callback rejects it instead.
        internal static void RunThenResolve(Promise result, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                result.Reject(ex);
                return;
            }
            result.Resolve();
        }

        // Runs a callback that gives the next promise, which then settles the result; a throwing callback rejects it instead.
        internal static void Chain(Promise result, Func<IPromise> next)
        {
            IPromise chained;
            try
            {
                chained = next();
            }
            catch (Exception ex)
            {
                result.Reject(ex);
                return;
            }
            chained.Done(result.Resolve, result.Reject);
        }

        // The same for a promise of a value.
        internal static void Chain<U>(Promise<U> result, Func<IPromise<U>> next)
        {
            IPromise<U> chained;
            try
            {
                chained = next();
            }
            catch (Exception ex)
            {
                result.Reject(ex);
                return;
            }
            chained.Done(result.Resolve, result.Reject);
        }

        private void Settle(PromiseState state)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new PromiseStateException("Attempt to settle a promise that is already in state: " + CurState + ", a promise can only be settled when it is still in state: " + PromiseState.Pending);
            }
            CurState = state;
        }

        private void ClearHandlers()
        {
            _resolveHandlers = null;
            _rejectHandlers = null;
        }

        private void AddHandlers(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved)
            {
                onResolved();
            }
            else if (CurState == PromiseState.Rejected)
            {
                onRejected(_rejectionException);
            }
            else
            {
                _resolveHandlers.Add(onResolved);
                _rejectHandlers.Add(onRejected);
            }
        }
    }
}
